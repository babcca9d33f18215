/// <summary>
/// Classifies panels as BASE or OVERLAY; UNKNOWN is the zero and default value.
/// </summary>
public enum PanelType { UNKNOWN, BASE, OVERLAY }
