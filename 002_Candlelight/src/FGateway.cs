using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ULIB;
using ULIB.Additions;

/// <summary>
/// The value arrives as System.Object; each receiver casts it to the type it expects.
/// </summary>
public delegate void FGatewayResponseCallback(System.Object value);

/// <summary>
/// Static front over one lazily created instance. Each call gets the device and device id added,
/// and each top-level reply key goes to its registered listener before the caller's callback runs.
/// </summary>
public class FGateway  {

	public static string ON_TEST_INTERNET = "ON_TEST_INTERNET";
	private static FGateway instance;
	public static bool USE_PLAYERPREFS=true; // if the client manage and keep automatically in memory deviceId

	private WebGatewayPlugin _wwwPlugin;
	private IRemoteObject _www;
	public string device;
	public string deviceID;

	private Dictionary<string,FGatewayResponseCallback> responseListeners=new Dictionary<string, FGatewayResponseCallback>();
    private bool stopImmediatlyAfterCallback;

    private static bool internetAvailable = false;


	public FGateway(){}

	public static void InitGateway(string host, string folder, string file, string debugAppName)  {
		Instance._InitGateway(host, folder, file, debugAppName);
        // This is set to true on every init, whatever the actual connectivity.
        internetAvailable = true;///now we always assume there's internet, disabling connection tests of skinnySF
    }

    /// <summary>
    /// With USE_PLAYERPREFS the id is read from PlayerPrefs, and "-1" comes back when nothing is
    /// stored. Without it, the instance must already exist.
    /// </summary>
    public static string GetDeviceID(){
		if(!USE_PLAYERPREFS){
			return instance.deviceID;
		}else{
			string key = GetDeviceIDKey();
			if (PlayerPrefs.HasKey(key)){
				return PlayerPrefs.GetString(key);
			}
			else{
				return "-1";
			}
		}
	}

	public static void SetDeviceID(string token){
		instance.deviceID=token;
		if(USE_PLAYERPREFS)
			PlayerPrefs.SetString(GetDeviceIDKey(), token);
	}

    public static void registerTEST()
    {
        PlayerPrefs.SetString(GetDeviceIDKey(), "TEST_DEVICE_ID_PLACEHOLDER");
    }

	/// <summary>
	/// Debug builds and the editor append "_" plus the host, so each host keeps its own id. Release
	/// builds share the single "device_id" key.
	/// </summary>
	private static string GetDeviceIDKey(){
		string key="device_id";
		if(Debug.isDebugBuild || Application.isEditor){ // DEV OR PREPROD
			key+="_"+Gateway.Host; // Device id different for DEV and PREPROD
		}
		return key;
	}
	
	/// <summary>
	/// Does nothing before the instance exists. The device id is looked up once and then cached on
	/// the instance.
	/// </summary>
	public static void ExecuteWithCallback(string action, Hashtable args, RemoteCallback callback){
		if(instance==null) return;
		if(instance.deviceID==null){
			instance.deviceID=GetDeviceID();
		}
		if(instance.device==null){
			instance.device=Application.platform.ToString();
		}
		//on ajoute les param device et deviceId, c'est un choix du client d'envoyer ou non le device et l'id du device
		if(instance.deviceID!=null){
			if(args==null) args=new Hashtable();
			if(!args.ContainsKey("device"))args.Add("device",instance.device);
			else args["device"]=instance.device;
			if(!args.ContainsKey("device_id"))args.Add("device_id",instance.deviceID);
			else args["device_id"]=instance.deviceID;
		}
		instance._ExecuteWithCallback(action, args, callback);
	}

	/**
	 * Ajouter un écouteur OnResponse.
	 * A chaque appel d'une fonction, le serveur renvoi 0 ou plusieurs réponses. Cette fonction permet de fixer un écouteur
	 * sur certaines réponses. 
	 * Exemple : vous envoyez une commande Player_updateMonParam à laquelle le serveur répond par 
	 * Hastable {"Player_updateMonParam":{"succes":true...}}
	 * On met en place :
	 * ExecuteWithCallback("Player_updateMonParam",yourParams,callback) //pour exécuter la fonction avec callback
	 * SetResponseCallbackListener("Player_updateMonParam",function(data){ ici data contient juste le Hashtable {"succes":true...}
	 * 	...
	 * });
	 * 
	 * L'intérêt de cette syntaxe est pour pouvoir gérer facilement la réponse à très bas niveau (toutes les callbacks d'une gateway sont
	 * réceptionnées à plus haut niveau) et dans différentes classes. 
	 * */
	public static void SetResponseCallbackListener(string responseKey, FGatewayResponseCallback listenerCallback){
		// One listener per key. A new one replaces the old, and null removes it.
		if(responseKey==null || responseKey.Length==0) throw new ArgumentException("FGateway : Bad responseKey when adding a ResponseCallbackListener, key=["+responseKey+"]");
		if(listenerCallback==null){
			Instance.responseListeners.Remove(responseKey);
		}else{
			Instance.responseListeners[responseKey]=listenerCallback;
		}	
	}

	private static void IsInternet(bool internet)
	{
		internetAvailable = internet;
		
	}

	public static string GetDevice()
	{
		return instance.device;
	}

	
	
	protected static FGateway Instance {
		get{
			if (instance == null){
				instance = new FGateway();
			}
			return instance;
		}
	}
	
	protected void _InitGateway(string host, string folder, string file, string debugAppName){
	
		Gateway.AppName=debugAppName;
		
		Gateway.Init(host, folder, file);
		
		
		// Safe to call again: the plugin is created once, kept across scene loads, and registered
		// only if it is not already present.
		if (_wwwPlugin==null){
			_wwwPlugin=new WebGatewayPlugin();
			UnityEngine.Object.DontDestroyOnLoad(_wwwPlugin.gameObject);
		}
		
		if(!Gateway.PluginExists(_wwwPlugin.Key)){
			PluginManager.AddPlugin(_wwwPlugin);
		}
	
		_www=(FGWwwObject)Gateway.GetSender("FGWwwObject");
		
		
	}
    
    /**
     * @stop l execution de toutes les callback
     */
    public static void StopCallbackProcess()
    {
        // Call from inside a listener to skip the remaining listeners and the caller's callback
        // for the current reply only. The flag is reset at the start of each reply.
        Instance.stopImmediatlyAfterCallback = true;
    }
	protected void _ExecuteWithCallback(string action, Hashtable args, RemoteCallback callback){
        if (_www == null || _www.Equals(null))
        {
            return;
        }
		// action must look like "Class_method". Without an underscore parts[1] throws, and anything
		// after a second underscore is dropped, e.g. "A_b_c" calls "A","b".
		string[] parts = action.Split('_');
        _www.Call(parts[0], parts[1], args, delegate(System.Object data)
        {
            stopImmediatlyAfterCallback = false;
			if(data is Hashtable){
				Hashtable hashtableData=data as Hashtable;
				// Only string keys that have a listener are dispatched, and each listener gets
				// just the value under its key. Hashtable key order is not defined.
				foreach(object key in hashtableData.Keys){
					if(key is string){
						FGatewayResponseCallback listenerCallback=null;
						if(responseListeners.TryGetValue(key as string, out listenerCallback)){
							listenerCallback(hashtableData[key]);
                            if (stopImmediatlyAfterCallback) { return; }
						}
					}
				}
			}
			// The caller gets the whole reply, after the listeners.
			if(callback!=null) callback(data);
    	});
	}
}
