/// <summary>
/// Reads the menu to open and a music flag from the scene arguments, then loads that menu only
/// after the user's game data request answers.
/// </summary>
public class MainMenuScene : BaseScene
{
	public override void Init( System.Collections.Generic.Dictionary<string, object> hash )
	{
		base.Init( hash );
		
		eMenu openMenu = DataGetter.GetDicValue<eMenu>( hash, "open_menu", eMenu.MainMenu );
		bool playBGM = DataGetter.GetDicValue<bool>( hash, "bgm_play", true );

		System.Collections.Hashtable hashtable = new System.Collections.Hashtable();

		hashtable[ "userID" ] = Global.UserId;

		Api.Request( "common/getUserGameData", hashtable,
		             delegate (object result) {
			UnitySceneManager.LoadMenu( openMenu, hash );
			// Music is skipped for MainMenu and MainStorySelect even when bgm_play is true.
			if( playBGM && openMenu != eMenu.MainMenu && openMenu != eMenu.MainStorySelect ) {
				SoundManager.PlayBGM( Configuration.eBGMNo.MainMenu );
			}
		}, null );
	
	}
}
