namespace beldeVan.ContentControls.Analysis.Profiles
{
  /// <summary>
  /// Constraint type.
  /// </summary>
  public enum GeometryType
  {
    /// <summary>
    /// None is 0, so it is the value of any unset GeometryType field.
    /// </summary>
    None,
    Horizontal,
    Vertical,
    Custom
  }
}
