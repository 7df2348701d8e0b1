/*
 * Wraps one Database object and runs text SQL against the CUSTOMER table, and for updates and
 * deletes also against SYSTEM. A customer has two keys: the internal CustomerID, which Insert
 * always replaces with a new GUID, and the display key CustomerIDShown, which the lookups,
 * existence checks and next-ID generator work on. Every method makes its own command on
 * m_database.Connection, so that connection must be open before any call. Values are embedded as
 * quoted literals with single quotes doubled. Most read methods catch failures and return a
 * default (empty string, false, DateTime.MinValue or an empty FieldList) instead of throwing.
 */
using System;
using System.Windows.Forms;
using System.Data.OleDb;
using Obbera.Base;
using Obbera.Crypt;
using Obbera.UI;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace DalmeRex
{
    /// <summary>
    /// Klasse, die die Datenbankanbindung und Zugriffsmethoden auf die Datenarchitektur bezüglich der Customer-Tabelle kapselt
    /// </summary>
    public class Customer
    {
        /// <summary>
        /// Shared database object, set only in the constructor. It supplies the connection, error
        /// dialogs, log events, the INSERT builder and the current timestamp.
        /// </summary>
        private Database m_database;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="database">DB-Objekt</param>
        public Customer(Database database)
        {
            // The argument is stored without a check, so a null database fails only on the first
            // query.
            m_database = database;
        }

        /// <summary>
        /// liefert zurück ob alle Kunden-Nr. numerisch sind
        /// </summary>
        /// <returns></returns>
        public bool AllCustomerIDNumeric()
        {
            // Starts as true, so an empty CUSTOMER table counts as all numeric.
            bool bResult = true;

            try
            {
                DbCommand command = m_database.Connection.CreateCommand();
                command.CommandText = "SELECT CustomerIDShown FROM CUSTOMER";
                DbDataReader dataReader = command.ExecuteReader();

                // The loop stops at the first ID that fails to convert. For example, rows "12" and
                // "A7" end the loop after the second row with false.
                while (bResult && dataReader.Read())
                {
                    string strID = dataReader.GetString(0);

                    try
                    {
                        // The value is used only as a test. Text that is not an integer, or a
                        // number outside the int range such as "99999999999", throws and marks the
                        // result as non-numeric.
                        Convert.ToInt32(strID);
                    }
                    catch
                    {
                        bResult = false;
                    }
                }

                // The reader is closed here to release the connection for the next command. A
                // failure outside the inner conversion is shown to the user and returns the value
                // reached so far.
                dataReader.Close();
            }
            catch (DbException err)
            {
                m_database.ShowDBError(err);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }

            return bResult;
        }

        /// <summary>
        /// Finds the real spelling of a CUSTOMER column by comparing names case-insensitively. A
        /// SchemaOnly read returns the column list without row data. Returns null when no column
        /// matches. Exceptions from ExecuteReader are not caught here and reach the caller.
        /// Example: "zipcode" comes back as "ZIPCode".
        /// </summary>
        private string GetCustomerColumnName(string name)
        {
            DbCommand command = m_database.Connection.CreateCommand();
            command.CommandText = "SELECT * FROM CUSTOMER";
            DbDataReader dataReader = command.ExecuteReader(CommandBehavior.SchemaOnly);

            try
            {
                for (int i = 0; i < dataReader.FieldCount; i++)
                {
                    if (string.Equals(dataReader.GetName(i), name, StringComparison.OrdinalIgnoreCase))
                        return dataReader.GetName(i);
                }
            }
            finally
            {
                dataReader.Close();
            }

            return null;
        }

        /// <summary>
        /// Appends one "Column = 'value', " assignment, but only when the field is present in the
        /// list. The trailing comma and space require the caller to append one more assignment
        /// after the last call. Example: Street O'Neil gives "Street = 'O''Neil', ".
        /// </summary>
        private string BuildUpdate(string strUpdate, FieldList fields, string strField)
        {
            if (fields.IsAvailable(strField))
            {
                strUpdate += strField + " = '" + fields.GetField(strField).Replace("'", "''") + "', ";
            }

            return strUpdate;
        }

        /// <summary>
        /// Liefert die Kunden-Nr. anhand des Namens zurueck.
        /// </summary>
        /// <param name="strName">Kundenname</param>
        /// <returns>Kunden-Nr</returns>
        public string GetCustomerID(string strName)
        {
            // Matches on LastName only. If several customers share the name, ExecuteScalar returns
            // the CustomerID from the first row the database delivers.
            string strID = string.Empty;
            string strSqlAbfrage = "SELECT CustomerID FROM CUSTOMER WHERE LastName = '" + strName.Replace("'", "''") + "'";

            try
            {
                DbCommand command = m_database.Connection.CreateCommand();
                command.CommandText = strSqlAbfrage;
                // No matching row yields null. A DBNull value makes the cast throw, and the empty
                // catch then leaves the empty string.
                strID = (string)command.ExecuteScalar();    // gib direkt das erste Feld des Ergebnis zurück
            }
            catch
            {
            }

            // Null is turned into an empty string so callers only need to test for empty.
            if (strID == null)
                strID = string.Empty;

            return (strID);
        }

        /// <summary>
        /// Liefert die Kunden ID anhand der Anzeige-ID zurück
        /// </summary>
        /// <remarks>
        /// Vergleich der Anzeige-ID ohne Berücksichtigung der Groß-/Kleinschreibung
        /// </remarks>
        public string GetCustomerIDFromShowID(string strShownID)
        {
            string strID = string.Empty;
            // Both sides are upper-cased, so "ab12" finds a stored "AB12".
            string strSqlAbfrage = "SELECT CustomerID FROM CUSTOMER WHERE UCASE(CustomerIDShown) = '" + strShownID.ToUpper().Replace("'", "''") + "'";

            try
            {
                DbCommand command = m_database.Connection.CreateCommand();
                command.CommandText = strSqlAbfrage;
                strID = (string)command.ExecuteScalar();
            }
            catch
            {
            }

            if (strID == null)
                strID = string.Empty;

            return (strID);
        }

        /// <summary>
        /// Liefert sämtliche Daten zu einem Kunden zurück
        /// </summary>
        public FieldList GetCustomerDetails(string customerID, bool bInvariant)
        {
            // Starts as an empty list, which is what callers get when no row matches or a
            // DbException occurs. Other exception types are not caught here.
            FieldList listResult = new FieldList();
            string strSql = "SELECT * FROM CUSTOMER WHERE CustomerID = '" + customerID.Replace("'", "''") + "'";
            
            DbCommand command = m_database.Connection.CreateCommand();
            command.CommandText = strSql;

            try
            {
                DbDataReader dataReader = command.ExecuteReader();

                // Only the first matching row is copied. bInvariant is passed on unchanged to
                // FillFromDataReader.
                if (dataReader.Read())
                {
                    // Hier liegen sämtliche Daten des Kunden vor
                    listResult = m_database.FillFromDataReader(dataReader, bInvariant);
                    dataReader.Close();

                    return listResult;
                }

                dataReader.Close();

                return listResult;
            }
            catch (DbException err)
            {
                m_database.ShowDBError(err);
            }

            return listResult;
        }

        /// <summary>
        /// prüft ob schon ein Kunde mit diesem Namen in der Anzeige ID existiert
        /// </summary>
        /// <returns>Kunde schon vorhanden, ja/nein</returns>
        public bool IsCustomerIDUsed(string strCustomerID)
        {
            // Despite the parameter name, this compares against CustomerIDShown, ignoring case.
            // Any failure leaves the count at 0 and the result false.
            int nResult = 0;

            try
            {
                DbCommand command = m_database.Connection.CreateCommand();
                command.CommandText = "SELECT COUNT(*) FROM CUSTOMER WHERE UCASE(CustomerIDShown) = '" + strCustomerID.ToUpper().Replace("'", "''") + "'";
                DbDataReader dataReader = command.ExecuteReader();

                // COUNT(*) returns exactly one row, so the Read call normally succeeds.
                if (dataReader.Read()) // Hier liegen sämtliche Daten des Kunden vor
                    nResult = dataReader.GetInt32(0);

                dataReader.Close();
            }
            catch
            {
            }

            return (nResult > 0);
        }

        /// <summary>
        /// prüft ob schon ein Kunde mit diesem Namen in der Original ID existiert
        /// </summary>
        public bool IsCustomerIDOriginUsed(string strCustomerID)
        {
                // Exact comparison on the internal CustomerID key rather than the display ID. Any
                // failure returns false.
                int nResult = 0;

            try
            {
                DbCommand command = m_database.Connection.CreateCommand();
                command.CommandText = "SELECT COUNT(*) FROM CUSTOMER WHERE CustomerID = '" + strCustomerID.Replace("'", "''") + "'";
                DbDataReader dataReader = command.ExecuteReader();

                if (dataReader.Read()) // Hier liegen sämtliche Daten des Kunden vor
                    nResult = dataReader.GetInt32(0);

                dataReader.Close();
            }
            catch
            {
            }

            return (nResult > 0);
        }

        /// <summary>
        /// Liefert die Kunden-Anzeige-Identifikationszeichenkette des ersten gefundenen Datensatzes
        /// anhand von ausgewaehlten Selektoren zurueck.
        /// </summary>
        /// <param name="fieldsCustomer">Kundendaten Feldliste</param>
        /// <returns>Kunden-ID</returns>
        public string GetFirstCustomerIDShown(FieldList fieldsCustomer)
        {
            // Builds the WHERE clause from the customer fields. It returns empty without querying
            // if a field name has no matching column or the schema lookup fails. Example:
            // LastName=Meier, City=Bonn gives "WHERE UCASE(LastName) ='MEIER' AND UCASE(City)
            // ='BONN'".
            string customerIDShown = string.Empty;

            // Constituting query
            string strSql = "SELECT CustomerIDShown FROM CUSTOMER WHERE ";

            for (int i = 0; i < fieldsCustomer.Count; i++)
            {
                string name = fieldsCustomer.GetFieldName(i);
                string strValue = fieldsCustomer.GetField(i);

                // Fields with empty values are skipped. So is any field whose name contains
                // CUSTOMERID in any case, which covers both CustomerID and CustomerIDShown.
                if (!name.ToUpperInvariant().Contains("CUSTOMERID") && strValue != string.Empty)
                {
                    string column;

                    try
                    {
                        // The column name from the schema goes into the SQL instead of the
                        // caller's field name, so only existing column names appear in the
                        // statement.
                        column = GetCustomerColumnName(name);
                    }
                    catch (DbException)
                    {
                        return customerIDShown;
                    }

                    if (column == null)
                        return customerIDShown;

                    // Column and value are both upper-cased, so the match ignores case.
                    strSql += "UCASE(" + column + ") ='" + strValue.ToUpper().Replace("'", "''") + "' AND ";
                }
            }

            // Removes the " AND " left after the last condition.
            strSql = strSql.Substring(0, strSql.Length - " AND ".Length);

            DbCommand command = m_database.Connection.CreateCommand();
            command.CommandText = strSql;

            try
            {
                DbDataReader dataReader = command.ExecuteReader();

                // Only the first row is read. With several matches and no ORDER BY, which
                // CustomerIDShown comes back is not fixed.
                if (dataReader.Read())
                    customerIDShown = dataReader.GetString(0);

                dataReader.Close();
            }
            catch (DbException)
            {
            }

            return customerIDShown;
        }

        /// <summary>
        /// Liefert den Zeitstempel zu der letzte Aenderung des Datensatzes mit der in der Tabelle CUSTOMER uebergebenen
        /// CustomerID zurueck.
        /// </summary>
        /// <param name="strCustomerID">Kunden-ID</param>
        /// <returns>Zeitstempel</returns>
        public DateTime GetLastChange(string strCustomerID)
        {
            // Stays DateTime.MinValue when no row matches or any error occurs, including a NULL
            // LastChange.
            DateTime lastChange = DateTime.MinValue;

            try
            {
                DbCommand command = m_database.Connection.CreateCommand();
                command.CommandText = "SELECT LastChange FROM CUSTOMER WHERE CustomerID = '" + strCustomerID.Replace("'", "''") + "'";
                DbDataReader dataReader = command.ExecuteReader();

                if (dataReader.Read()) // Hier liegen sämtliche Daten des Kunden vor
                    lastChange = dataReader.GetDateTime(0);

                dataReader.Close();
            }
            catch
            {
            }

            return lastChange;
        }

        /// <summary>
        /// Liefert die nächste als Anzeige-Identifikationszeichenkette einzugebende Kunden-ID
        /// </summary>
        /// <returns>Custemer-ID</returns>
        public string GetNextCustomerID()
        {
            // Two strategies are used. In numeric mode the result is the highest shown ID plus
            // one; if the query or the conversion fails, it falls through to the random search
            // below.
            Config config = new Config(m_database);
            string strSql;

            if (config.IsCustomerIDNumeric == true)
            {
                // Default for an empty table, so the first numeric ID becomes "1".
                string lastID = "0";
                // int() makes the sort numeric, so "100" ranks above "99", which a text sort would
                // not do.
                strSql = "SELECT CustomerIDShown FROM CUSTOMER ORDER BY int(CustomerIDShown) DESC";

                try
                {
                    DbCommand command = m_database.Connection.CreateCommand();
                    command.CommandText = strSql;
                    DbDataReader dataReader = command.ExecuteReader();

                    if (dataReader.Read())
                        lastID = dataReader.GetString(0);

                    dataReader.Close();
                }
                catch
                {
                }

                try
                {
                    // Example: a highest ID of "41" returns "42". A non-numeric top value, or
                    // int.MaxValue overflowing, throws and falls through to the random search.
                    return Convert.ToString(Convert.ToInt32(lastID) + 1);
                }
                catch
                {
                }
            }

            // Starts at 1, so the random range stays at least 1 to 100 if the count query fails.
            int count = 1;

            try
            {
                DbCommand commandTmp = m_database.Connection.CreateCommand();
                commandTmp.CommandText = "SELECT COUNT(*) FROM CUSTOMER";
                DbDataReader dataReader = commandTmp.ExecuteReader();

                if (dataReader.Read())
                    count = dataReader.GetInt32(0);

                dataReader.Close();
            }
            catch (DbException e)
            {
                m_database.ShowDBError(e);
            }

            int nTry = 0;

            Random rnd = new Random();

            // Up to 100 candidates are tried. Each is checked by exact text match against
            // CustomerIDShown.
            while (nTry < 100)
            {
                // rnd.Next(n) returns 0 to n-1, so the candidate lies in 1 to 100*count. For
                // example, 5 customers give 1 to 500. A count of 0 makes Next(0) return 0, so the
                // candidate is 1.
                int nNextID = rnd.Next(100 * count) + 1;

                int nResult = 0;

                strSql = "SELECT COUNT(*) FROM CUSTOMER WHERE CUSTOMERIDSHOWN = '" + Convert.ToString(nNextID) + "'";

                try
                {
                    DbCommand command = m_database.Connection.CreateCommand();
                    command.CommandText = strSql;
                    DbDataReader dataReader = command.ExecuteReader();

                    if (dataReader.Read())
                        nResult = dataReader.GetInt32(0);

                    dataReader.Close();
                }
                catch (DbException e)
                {
                    m_database.ShowDBError(e);
                }

                if (nResult == 0)
                {
                    return (Convert.ToString(nNextID));
                }

                nTry++;
            }

            // Fixed fallback after 100 occupied candidates. It is returned without a lookup.
            return "12345678";
        }

        /// <summary>
        /// Neuen Kunden in die Datenbank schreiben
        /// </summary>
        /// <param name="programType">Info welches Programm aufruft</param>
        /// <param name="fields">Kundendaten</param>
        public DatabaseError Insert(ProgramType programType, FieldList fields)
        {
            // For this program type, the display ID is also stored as the last name.
            if (programType == ProgramType.pdaObbera175CapeCodPda)
            {
                fields.SetField("LastName", fields.GetField("CustomerIDShown"));
            }

            // The incoming CustomerID field is the proposed display ID. It is checked against
            // existing CustomerIDShown values, and a match stops the insert with DuplicateKey.
            string strKeyCustomerID = fields.GetField("CustomerID");

            if (IsCustomerIDUsed(strKeyCustomerID))
            {
                return DatabaseError.DuplicateKey;
            }

            // A non-empty proposed ID becomes CustomerIDShown. With an empty one, any
            // CustomerIDShown already in the list is kept.
            if (strKeyCustomerID.Length > 0)
            {
                fields.SetField("CustomerIDShown", strKeyCustomerID);
            }

            // The internal key is always a new GUID, replacing whatever the caller passed.
            fields.SetField("CustomerID", Guid.NewGuid().ToString());

            string strInsert = m_database.MakeInsert("Customer", fields);

            // The complete INSERT text is logged at detail level before it runs.
            m_database.OnLogMessage(this, new Log.LogEventArgs(Log.LogType.Detail, 9100, strInsert));

            DbCommand command = m_database.Connection.CreateCommand();
            command.CommandText = strInsert;
            try
            {
                command.ExecuteNonQuery();
            }
            catch (OleDbException err)
            {
                int nErrorCode = 9999;

                try
                {
                    // Reads the first provider error's SQLState as a number. If that fails, the
                    // value stays 9999 and takes the general-error path.
                    nErrorCode = Convert.ToInt32(err.Errors[0].SQLState);
                }
                catch
                {
                }

                // This code is reported as DuplicateKey without an error dialog. Any other code
                // shows the dialog and returns GeneralError.
                if (nErrorCode == 3022)
                {
                    return DatabaseError.DuplicateKey;
                }
                else
                {
                    m_database.ShowDBError(err);

                    return DatabaseError.GeneralError;
                }
            }
            catch (SqlException err)
            {
                // Same handling for SqlClient: error number 2627 maps to DuplicateKey. Exception
                // types other than these two are not caught.
                if (err.Errors[0].Number == 2627)
                {
                    return DatabaseError.DuplicateKey;
                }
                else
                {
                    m_database.ShowDBError(err);

                    return DatabaseError.GeneralError;
                }
            }

            return DatabaseError.NoError;
        }

        /// <summary>
        /// Kundendaten in der Datenbank aktualisieren
        /// </summary>
        /// <remarks>
        /// ACHTUNG!!!
        /// die Addresse die im Obbera300-Laufwerk im Kundenstamm und im Programm vorliegt ist die gleiche die Im
        /// Dataloggerlaufwerk in der System-Tabelle unter ContactPerson vorliegt. Daher müssen geänderte Daten in die
        /// System-Tabelle gespiegelt werden.
        /// </remarks>
        public bool Update(ProgramType programType, FieldList fields)
        {
            // Only fields present in the list are written, in this fixed order. Each BuildUpdate
            // call leaves a trailing comma that the LastChange assignment below closes, so the
            // statement stays valid even when no field is present.
            string strSql = "UPDATE Customer SET ";

            strSql = BuildUpdate(strSql, fields, "CustomerIDShown");
            strSql = BuildUpdate(strSql, fields, "Title");
            strSql = BuildUpdate(strSql, fields, "FirstName");
            strSql = BuildUpdate(strSql, fields, "LastName");
            strSql = BuildUpdate(strSql, fields, "AddName");
            strSql = BuildUpdate(strSql, fields, "Street");
            strSql = BuildUpdate(strSql, fields, "City");
            strSql = BuildUpdate(strSql, fields, "ZIPCode");
            strSql = BuildUpdate(strSql, fields, "PostBox");
            strSql = BuildUpdate(strSql, fields, "PBZIPCode");
            strSql = BuildUpdate(strSql, fields, "PBCity");
            strSql = BuildUpdate(strSql, fields, "Region");
            strSql = BuildUpdate(strSql, fields, "Country");
            strSql = BuildUpdate(strSql, fields, "Phone");
            strSql = BuildUpdate(strSql, fields, "Phone2");
            strSql = BuildUpdate(strSql, fields, "Mobile");
            strSql = BuildUpdate(strSql, fields, "Fax");
            strSql = BuildUpdate(strSql, fields, "Email");
            strSql = BuildUpdate(strSql, fields, "Remark");
            strSql = BuildUpdate(strSql, fields, "ComplThirdPCompanyName");
            strSql = BuildUpdate(strSql, fields, "ComplThirdPPerson");
            strSql = BuildUpdate(strSql, fields, "ComplThirdPStreet");
            strSql = BuildUpdate(strSql, fields, "ComplThirdPCity");
            strSql = BuildUpdate(strSql, fields, "ComplThirdPZipcode");
            strSql = BuildUpdate(strSql, fields, "ComplThirdPPoBox");
            strSql = BuildUpdate(strSql, fields, "ComplThirdPPoZipCode");
            strSql = BuildUpdate(strSql, fields, "ComplThirdPPhone");
            strSql = BuildUpdate(strSql, fields, "ComplThirdPEmail");
            strSql = BuildUpdate(strSql, fields, "ComplThirdPPoCity");

            // LastChange is always refreshed. The row is selected by the internal CustomerID taken
            // from the fields.
            strSql += "LastChange = '" + m_database.CurrentTimestamp + "' WHERE CustomerID = '" + fields.GetField("CustomerID").Replace("'", "''") + "'";

            m_database.OnLogMessage(this, new Log.LogEventArgs(Log.LogType.Detail, 9101, strSql));

            DbCommand command = m_database.Connection.CreateCommand();
            command.CommandText = strSql;

            try
            {
                command.ExecuteNonQuery();
            }
            catch (DbException err)
            {
                // On failure, the System mirror below is not attempted.
                m_database.ShowDBError(err);
                return false;
            }

            // nachziehen in die System-Tabelle zum Addressdatensatz des Besitzers (OwnerAddress = true)
            string strSqlSystemData = "UPDATE System SET ";

            // The customer's AddName is written to the System column ContactPerson, so it cannot
            // go through BuildUpdate, which uses the same name on both sides.
            if (fields.IsAvailable("AddName"))
            {
                strSqlSystemData += " ContactPerson = '" + fields.GetField("AddName").Replace("'", "''") + "', ";
            }

            strSqlSystemData = BuildUpdate(strSqlSystemData, fields, "Street");
            strSqlSystemData = BuildUpdate(strSqlSystemData, fields, "City");
            strSqlSystemData = BuildUpdate(strSqlSystemData, fields, "ZIPCode");
            strSqlSystemData = BuildUpdate(strSqlSystemData, fields, "Phone");

            // wenn die Einträge im Country und in Region von kleinen Testogeräten geändert wird muss das auch auf alle Einträge (keine Untergruppen)
            // zu den Anlagen dieses Kunden übertragen werden
            Config config = new Config(m_database);
            // Country is mirrored only when the configuration reports country in the address data
            // for the calling program type.
            if (config.HasCountryInAddressData(programType))
            {
                strSqlSystemData = BuildUpdate(strSqlSystemData, fields, "Country");
            }

            strSqlSystemData = BuildUpdate(strSqlSystemData, fields, "Mobile");
            strSqlSystemData = BuildUpdate(strSqlSystemData, fields, "Fax");
            strSqlSystemData = BuildUpdate(strSqlSystemData, fields, "Email");

            // Only System rows of this customer marked OwnerAddress = true change. If there are
            // none, the update affects no rows and the method still returns true.
            strSqlSystemData += "LastChange = '" + m_database.CurrentTimestamp + "'" +
                                " WHERE CustomerID = '" + fields.GetField("CustomerID").Replace("'", "''") +
                                "' AND OwnerAddress = true";

            m_database.OnLogMessage(this, new Log.LogEventArgs(Log.LogType.Detail, 9102, strSqlSystemData));

            DbCommand commandSystemData = m_database.Connection.CreateCommand();
            commandSystemData.CommandText = strSqlSystemData;

            try
            {
                commandSystemData.ExecuteNonQuery();
            }
            catch (DbException err)
            {
                // The two statements run separately. A failure here returns false after the
                // Customer row has already been changed.
                m_database.ShowDBError(err);
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Löscht einen Kundendatensatz und alle seine untergeordneten Einträge.
        /// </summary>
        /// <param name="strCustomerID">Kunden-ID</param>
        public void Delete(string strCustomerID)
        {
            // Children are deleted before the parent. All SystemIDs are read first and the reader
            // is closed, then each system is deleted, and the customer row goes last.
            int nCount = 0;

            FieldList listSystemIDs = new FieldList();
            string strSqlSystemIDs = "SELECT SystemID FROM SYSTEM WHERE CustomerID = '" + strCustomerID.Replace("'", "''") + "'";

            DbCommand commandSystemIDs = m_database.Connection.CreateCommand();
            commandSystemIDs.CommandText = strSqlSystemIDs;

            try
            {
                DbDataReader dataReader = commandSystemIDs.ExecuteReader();

                while (dataReader.Read())
                {
                    // The IDs are kept in a FieldList under the keys "0", "1", "2" and so on, in
                    // read order.
                    listSystemIDs.AddField(nCount.ToString(), dataReader.GetString(0));
                    nCount++;
                }

                dataReader.Close();
            }
            catch
            {
            }

            HeatingSystem system = new HeatingSystem(m_database);

            for (int i = 0; i < listSystemIDs.Count; i++)
            {
                system.Delete(listSystemIDs[i]);
            }

            m_database.Delete("Customer", "CustomerID", strCustomerID);
        }

        /// <summary>
        /// Liefert die Details zu einem Kunden der einzelnen "Spalte" unter dem jeweiligen Feldnamen ("Zeile") imitiert
        /// </summary>
        /// <param name="strCustomerID">Die Identifizierte Kundenummer zu der die Werte abgefragt werden sollen</param>
        /// <param name="listData">Handle auf ein Werttgeber auf den die Werte "ge-tied" werden sollen</param>
        public virtual void FillCustomerData(string strCustomerID, FieldList listData, bool bInvariant)
        {
            // Copies every customer column under the prefix "Customer", for example City becomes
            // CustomerCity. It then adds a combined name and city. virtual, so derived classes can
            // change the mapping.
            FieldList fieldsCustomer = GetCustomerDetails(strCustomerID, bInvariant);

            for (int i = 0; i < fieldsCustomer.Count; i++)
            {
                string strFieldName = fieldsCustomer.GetFieldName(i);
                string strFieldValue = fieldsCustomer.GetField(i);

                // LastChange and ReplikID are left out. The comparison ignores case.
                if (!strFieldName.ToUpper().Equals("LASTCHANGE") && !strFieldName.ToUpper().Equals("REPLIKID"))
                {
                    listData.AddField("Customer" + strFieldName, strFieldValue);
                }
            }

            string strTitle = fieldsCustomer.GetField("Title");
            string strFirstName = fieldsCustomer.GetField("FirstName");

            // The name is built from the inside out, and empty parts add no extra space. Example:
            // Dr., Anna, Berg gives "Dr. Anna Berg"; with no first name it gives "Dr. Berg".
            string strName = fieldsCustomer.GetField("LastName");
            if (strFirstName.Length > 0)
                strName = strFirstName + " " + strName;

            if (strTitle.Length > 0)
                strName = strTitle + " " + strName;

            listData.AddField("CustomerNameComplete", strName);
            listData.AddField("CustomerCityComplete", Address.CompleteCity(fieldsCustomer.GetField("ZIPCode"), fieldsCustomer.GetField("City")));
        }


        /// <summary>
        /// Sets every customer's display ID to its internal CustomerID, one Update per row.
        /// Failures are swallowed.
        /// </summary>
        public void SetCustomerIDShown(ProgramType programType)
        {
            string strSql = "SELECT CustomerID FROM CUSTOMER";
            DbCommand command = m_database.Connection.CreateCommand();
            command.CommandText = strSql;

            try
            {
                DbDataReader dataReader = command.ExecuteReader();

                while (dataReader.Read())
                {
                    FieldList fields = new FieldList();
                    // Only these two fields are present, so Update writes CustomerIDShown and
                    // LastChange to Customer, and only LastChange to the owner address row in
                    // System.
                    fields.AddField("CustomerID", dataReader.GetString(0));
                    fields.AddField("CustomerIDShown", dataReader.GetString(0));

                    Update(programType, fields);
                }

                dataReader.Close();
            }
            catch
            {
            }
        }
    }
}
