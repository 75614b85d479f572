/// <summary>
/// Gathers fixed strings used across the game: web page locations for stores, the shop, social
/// pages, stickers, donations and staff credits, then key names, then resource folder paths, and
/// finally the server configuration file location. Every member is either const or static readonly,
/// so nothing here is computed at runtime.
/// </summary>
public static class GameConst
{
	public const string urlGooglePlay = "https://play.google.com/store/apps/details?id=com.example.app";
	public const string urlItunes = "http://itunes.apple.com/app/id0000000000";
	public const string urlShopStore = "http://www.studio.example/store.html";
	public const string urlFacebookPage = "https://www.facebook.com/examplestudio/?fref=ts";
	public const string urlLineStickers = "https://store.line.me/stickershop/product/0000000/zh-Hant";
	/// <summary>
	/// This is static readonly rather than const because C# const cannot hold arrays, and readonly
	/// fixes only the array reference.
	/// </summary>
	public readonly static string[] urlDonate = new string[] {
		"https://www.facebook.com/exampledonation/?fref=ts"
	};
	public const string urlStaff = "http://www.studio.example/team.html";

	/// <summary>
	/// Each key shares the same game-name prefix followed by an underscore.
	/// </summary>
	public const string prefsLastTipVersion = "SickGod_LastTipVersion";
	public const string prefsStory1 = "SickGod_Story1";
	public const string prefsStory2 = "SickGod_Story2";
	public const string prefsDSquad = "SickGod_DSquad";
	public const string prefsDonateVer = "SickGod_DonateTextVersion";
	public const string prefsDonate1 = "SickGod_DonateList1";
	public const string prefsDonate2 = "SickGod_DonateList2";
	public const string prefsDonate3 = "SickGod_DonateList3";
	public const string prefsEventStamp = "SickGod_EventStamp";
	public const string prefsItem_StoryCollection = "SickGod_Item_StoryModeID";
	public const string prefsItem_StoryClue = "SickGod_Item_StoryClue";
	public const string prefsEndingVideo = "SickGod_Ending";

	/// <summary>
	/// These paths are relative; all but resoSettings end in a slash so a file name can be appended
	/// directly.
	/// </summary>
	public const string resoBeliever = "Believers/";
	public const string resoGameBG = "GameBG/";
	public const string resoStoryText = "GameText/Story/";
	public const string resoGameText = "GameText/Question/";
	public const string resoWorldScreen = "Stage/WorldScreen/";
	public const string resoStageBeliever = "Stage/Believer/";
	public const string resoStageItem = "Stage/Item/";
	public const string resoStoryChar = "Story/Characters/";
	public const string resoStoryBalloon = "Story/Balloons/";
	public const string resoStoryBG = "Story/BG/";
	public const string resoExplosion = "Explosion/";
	public const string resoSWF = "Swf/";
	public const string resoMainScreen = "MainMenu/Screen/";
	public const string resoEnterAnim = "MainMenu/EnterAnimations/";
	public const string resoSettings = "MainMenu/Settings/Settings";

	// 伺服器連線配置檔路徑
	public const string abServerData = "http://studio.example/game/severdata.json";
		
}
