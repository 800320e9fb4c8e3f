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
    Design,
    /// <summary>
    /// Above every edition: CheckVersion runs for all editions below it.
    /// </summary>
    Compact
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
