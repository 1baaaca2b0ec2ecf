/// <summary>
/// Loads the open_menu menu, defaulting to TestIphone5MainMenu, right away without a server request
/// or the scene arguments, then starts the main menu music.
/// </summary>
public class MainMenuScene_iphone5 : BaseScene
{
	public override void Init( System.Collections.Generic.Dictionary<string, object> hash )
	{
		base.Init( hash );
		
		eMenu openMenu = DataGetter.GetDicValue<eMenu>( hash, "open_menu", eMenu.TestIphone5MainMenu ); 
		UnitySceneManager.LoadMenu( openMenu );
		SoundManager.PlayBGM( Configuration.eBGMNo.MainMenu ); 
	}
}
