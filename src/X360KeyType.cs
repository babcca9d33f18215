/// <summary>
/// Names nine controller buttons: A, B, X, Y, L1, R1, L2, R2 and Start.
/// </summary>
public enum X360KeyType { A, B, X, Y, L1, R1, L2, R2, Start }
