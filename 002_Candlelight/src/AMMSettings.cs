/// <summary>
/// Holds the constant VERSION_NUMBER string; its constructor does nothing.
/// </summary>
public class AMMSettings {

	public AMMSettings(){
		
	}
	
	public const string VERSION_NUMBER = "1.6";
}
