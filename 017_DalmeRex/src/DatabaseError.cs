namespace DalmeRex
{
  /// <summary>
  /// Result of a database write. The parts name the same result in several ways: those share
  /// a value (Customer.Insert's DuplicateKey is what the import reads as Duplicate).
  /// </summary>
  public enum DatabaseError
  {
    NoError = 0,
    OK = NoError,
    none = NoError,
    DuplicateKey = 1,
    Duplicate = DuplicateKey,
    RecordDuplicateFailed = DuplicateKey,
    GeneralError = 2,
    SystemErrSave = 3,
    SystemIDExists = 4,
    SystemIDShownExists = 5,
    accessDenied = 6,
    DatabaseFull = 7
  }
}
