// The screens of MenuManager.menus by index; only the menu is named by the code, so it is the first.
public enum ScreenList
{
	Menu
}
