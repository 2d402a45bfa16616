// The addresses GameManager.config holds, set by the scene.
[System.Serializable]
public class ConfigSite {
	// Old gateway (ULIB), given to FGateway.InitGateway.
	public string gateway_host;
	public string gateway_folder;
	public string gateway_file;
	public string gateway_app_name;
	// Root of the site, with its trailing slash: TextManager adds "i18n/toXML.php".
	public string url_root;
	public string url_root_image;
	public string url_root_forum;
}
