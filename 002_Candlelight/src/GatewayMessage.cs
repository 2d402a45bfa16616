using System;
using System.Collections;
using ULIB;

/// <summary>
/// Server reply made of a data table and error strings. Either one stays null when the raw message
/// lacks it.
/// </summary>
public class GatewayMessage : FGISerializable {

	Hashtable data;
	string[] errors;

    public GatewayMessage()
    {

    }

	/// <summary>
	/// A message without an errors list has no errors.
	/// </summary>
	public bool HaveErrors(){
		return errors!=null && errors.Length!=0;
	}
	
	public bool HaveData(){
		return data!=null && data.Count!=0;
	}
	
	public Hashtable GetAllData(){
		return data;
	}
	
	public object GetData(string key){
		if(data!=null && data.Contains(key)) return data[key];
		return null;
	}
	
	public string[] GetErrors(){
		return errors;
	}

    public string GetErrorsInString()
    {
        string retour = string.Empty;
        // Errors are joined with no separator, e.g. {"a","b"} gives "ab".
        if (errors != null) foreach (string error in GetErrors()) retour += error;
        return retour;
    }
	
	// SERIALIZATION
	public Hashtable Serialize(){
        Hashtable inner = new Hashtable();
        if (data != null) inner["data"] = data;
        if (errors != null) inner["errors"] = new ArrayList(errors);
        Hashtable serialized = new Hashtable();
        serialized["className"] = "GatewayMessage";
        serialized["GatewayMessage"] = inner;
        return serialized;
	}

    /**
     * @messageObject est obligatoirement ce qui est renvoyé par SerializeBean. Un hashtable a 2 où 3 index : 
     * className = "GatewayMessage"
     * GatewayMessage : Hastable data, errors
     * ou error : String si les données renvoyé par le serveur ne sont pas traitables, c'est une erreur inconnue
     * */
	public void Unserialize(Hashtable messageRaw)
    {
        // A top-level "error" key wins: it becomes the only error, and data stays null.
        if (messageRaw.ContainsKey("error"))
		{
			errors=new string[1];
            errors[0] = messageRaw["error"].ToString();
        }
        else if (!messageRaw.ContainsKey("className")) throw new ArgumentException("parameter is not a serialized object");
        else if (!messageRaw.ContainsKey("GatewayMessage")) throw new ArgumentException("given serialized object is not a GatewayMessage");
        else
        {
            Hashtable innerGatewayObject = messageRaw["GatewayMessage"] as Hashtable;
    		if(innerGatewayObject.ContainsKey("data")) {
                data = innerGatewayObject["data"] as Hashtable;
            }
    		if(innerGatewayObject.ContainsKey("errors")){
                ArrayList rawErrors = innerGatewayObject["errors"] as ArrayList;
    			errors=new string[rawErrors.Count];
    			for(int i=0; i<rawErrors.Count; i++){
                    // Each entry is stored through ToString.
                    errors[i] = rawErrors[i].ToString();
    			}
    		}
        }
	}

    public static GatewayMessage UnserializeNewInstance(Hashtable messageRaw)
    {
        GatewayMessage newInstanceReturned = new GatewayMessage();
        newInstanceReturned.Unserialize(messageRaw);
        return newInstanceReturned;
    }

    /*
     * @Comme on ne veut pas renvoyer null mais la meme instance de message d'erreur serveur, on fait une methode 
    */
    public static GatewayMessage GenerateNoServerResponse()
    {
        // Each call returns a new instance with one fixed error and null data.
        return new GatewayMessage()
        {
            errors = new string[] { "Bad server response" }
        };
    }
}
