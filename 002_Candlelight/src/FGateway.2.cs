/// <summary>
/// The value arrives as System.Object; each receiver casts it to the type it expects.
/// </summary>
public delegate void FGatewayResponseCallback(System.Object value);
