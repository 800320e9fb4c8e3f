namespace Alravio
{
  /// <summary>
  /// Nil is 0, so default(VersionsControl) yields Nil rather than Free.
  /// </summary>
  public enum VersionsControl
  {
    Nil,
    Free,
    Plus,
    Design
  }

  public enum TrialMode
  {
    Non,
    Expired,
    Active,
    Extendet
  }

  public enum VoiceFormat
  {
    English,
    Deutsch
  }

  public enum WorksheetTips
  {
    Smart,
    Simple,
    Non
  }

}
