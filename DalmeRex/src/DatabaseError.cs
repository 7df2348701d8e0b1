namespace DalmeRex
{
  /// <summary>
  /// Result of a database write. The parts name the same result in several ways: those share
  /// a value (Customer.Insert's DuplicateKey and HeatingSystem.Insert's SystemIDExists are what the
  /// import reads as Duplicate).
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
    SystemIDExists = DuplicateKey,
    SystemIDShownExists = 5,
    accessDenied = 6,
    DatabaseFull = 7
  }
}
