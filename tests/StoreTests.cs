/*
 * Registers store scenes that are built in code from named objects and scripts, then tests
 * browsing, banners, teaser playback, downloads, credits and gift codes against files placed in a
 * temporary directory that a StorageServer is given. Each test starts with Fresh, which loads Home
 * and then makes a Bucket. The Bucket points RKDictionary.storageAddress and the default web proxy
 * at that server, and puts everything back when it is disposed. A test puts its files first, then
 * loads a scene and waits with RunUntil or Frame. Wire runs after a scene's objects exist, so
 * their scripts' public fields can be filled.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Fabric.Answers;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;
using static UnityEngine.Host;

static partial class Game
{
	/// <summary>
	/// The second argument of Section lists the item template's children, one letter each: 'T'
	/// makes a Text, 'R' a RawImage, anything else an Image.
	/// </summary>
	static partial void StoreScenes() {
		Scene("Bazaarche", Bazaarche);
		// Categories and Albums items open Songs, and Producers items open BestAll. Albums' "RTTT"
		// makes child 0 a RawImage, which J18 compares with data.front[2], and children 1 to 3
		// Texts.
		Scene("Categories", () => Section<RKGetManifestCat>("Songs", "T"));
		Scene("Producers", () => Section<RKGetManifestProd>("BestAll", "T"));
		Scene("Albums", () => Section<RKGetManifestAlbums>("Songs", "RTTT"));
		Scene("BestAll", () => {
			Section<RKGetManifestBestAll>(null);
			// BestAll has no grid. Instead it has two RKCallDirectory buttons, wired into the
			// bestObj and allObj fields.
			Wire("bestObj", Go("Best", "Songs"), "allObj", Go("All", "Albums"));
		});
		Scene("Songs", Songs);
	}

	static T S<T>(string name, GameObject parent = null) where T : Component => Obj(name, parent, typeof(T)).GetComponent<T>();

	static GameObject H(string name) => Panel(name, null);

	/// <summary>
	/// Children are named after the parent plus their index, so Kids(H("Panel"), "TTTT") yields
	/// Panel0 to Panel3. Tests later find these by name, such as "Progress3" or "Panel00". The
	/// parent is returned so calls can be nested.
	/// </summary>
	static GameObject Kids(GameObject parent, string types) {
		for (int i = 0; i < types.Length; i++) Obj(parent.name + i, parent, types[i] == 'T' ? typeof(Text) : types[i] == 'R' ? typeof(RawImage) : typeof(Image));
		return parent;
	}

	/// <summary>
	/// Sets both the scene to load and the directory on the new RKCallDirectory, and returns its
	/// object so it can be wired or parented.
	/// </summary>
	static GameObject Go(string name, string scene, string dir = "", GameObject parent = null) {
		var call = S<RKCallDirectory>(name, parent);
		(call.sceneTobeLoaded, call.DirectoryName) = (scene, dir);
		return call.gameObject;
	}

	// Each object's first script gets the objects that its fields of these names and types look up.
	static void Wire(params object[] pairs) {
		// These objects are made by Base, so every scene that calls Base can take the shared
		// defaults below.
		GameObject c = O("Circle"), w = O("White"), e = O("Error");
		RawImage f = C<RawImage>("Front");
		// The caller's pairs are applied first and the shared defaults after. A value is set only
		// when it fits the field's type, so "banner" gives Bazaarche's Banner GameObject to one
		// script and the Front RawImage to another, without one overwriting the other.
		foreach (object[] list in new[] { pairs, new object[] { "loadingCirlce", c, "loadingCircle", c, "whiteLoad", w, "whitePanel", w, "content", O("Content"),
			"serverError", e, "noConnection", e, "panels", new[] { e }, "banner", f, "banner2", f, "bestban", f, "allban", f } })
			foreach (GameObject go in named.Values)
				for (int i = 0; go && i < list.Length; i += 2) {
					object script = go.GetComponent<MonoBehaviour>();
					// GetField with only a name finds public fields only, so private fields of the
					// same name stay unset.
					var field = script?.GetType().GetField((string)list[i]);
					// A type mismatch skips the pair silently; for example, "panels" is a
					// GameObject[] and fills only a field of that array type.
					if (field != null && field.FieldType.IsInstanceOfType(list[i + 1])) field.SetValue(script, list[i + 1]);
				}
	}

	/// <summary>
	/// Every store scene gets these objects. Section passes fades as true except for Albums, and
	/// Bazaarche passes false, so Faded() being true in those scenes reflects what their own
	/// scripts did.
	/// </summary>
	static void Base(bool fades) {
		S<RKDataTransfer>("Data Transfer");
		S<RKLoadFade>("Fade");
		foreach (string o in new[] { "White", "Circle" }) Obj(o, null, typeof(Image), typeof(RKFadeOut)).GetComponent<RKFadeOut>().enabled = fades;
		H("Error");
		Obj("Content", null);
		S<RawImage>("Front");
	}

	/// <summary>
	/// When next is null, the scene gets no grid (BestAll, Songs). Otherwise one hidden "Item"
	/// template inside "Grid" opens next and is wired as gridItemObj.
	/// </summary>
	static void Section<T>(string next, string kids = "") where T : Component {
		Base(typeof(T) != typeof(RKGetManifestAlbums));
		S<T>("Screen");
		S<RKNavigateHandler>("Navigate");
		if (next == null) return;
		Wire("gridItemObj", Kids(Go("Item", next, "", Obj("Grid", null)), kids));
		O("Item").AddComponent<RawImage>();
		// Disabled because it is the template and stays grid child 0, which is why tests read
		// entries from index 1.
		O("Item").SetActive(false);
	}

	static void Bazaarche() {
		Base(false);
		// Each script sits on an object named after its type, which is what Of<T>() relies on.
		foreach (Type t in new[] { typeof(RKConnect), typeof(RKBannerLoad), typeof(RKLoadBannerLink), typeof(RKCreditsControl), typeof(RKGiftCard) }) Obj(t.Name, null, t);
		// The buttons are named after their scenes and placed under Content, with the directories
		// cat, prod and new that the tests' manifests use.
		foreach (var (dir, scene) in new[] { ("cat", "Categories"), ("prod", "Producers"), ("new", "Songs") }) Go(scene, scene, dir, O("Content"));
		Wire("banner", Obj("Banner", O("Content"), typeof(Button), typeof(RawImage)), "errorConnection", H("Offline"), "balance", S<Text>("Balance"),
			"waitingPanel", H("Gift Wait"), "success", Kids(H("Gift"), "TTT"), "notCorrect", H("Not Correct"), "usedBefore", H("Used Before"),
			"connectionError", H("Gift Offline"), "enteredCode", S<InputField>("Code"));
	}

	/// <summary>
	/// The hidden row template sits under "Rows". Texts 0 to 2 and a "Play" child are at index 3,
	/// and Play has two Images: J19 checks child 0's active state and child 1's sprite. Panel0 gets
	/// the RawImage "Panel00" that J20 reads for the cover.
	/// </summary>
	static void Songs() {
		Section<RKGetManifest>(null);
		GameObject row = Kids(S<RKDownloadAttempt>("Row", Obj("Rows", null)).gameObject, "TTT"), panel = Kids(H("Panel"), "TTTT");
		row.SetActive(false);
		Kids(Obj("Play", row), "II");
		Kids(O("Panel0"), "R");
		S<RKSongTeaserPlayer>("Teaser").gameObject.AddComponent<AudioSource>();
		S<RKDownloadAndSave>("Download", panel);
		Wire("songItemObj", row, "teaserPlayer", C<AudioSource>("Teaser"), "playSprite", new Sprite(), "stopSprite", new Sprite(), "downloadPanel", panel, "downloadPanelWait", H("Wait"),
			"noCredits", H("No Credits"), "downloaded", Kids(H("Done"), "TTT"), "downloading", Kids(H("Progress"), "TTTTIT"));
	}
}

public class StoreTests
{
	/// <summary>
	/// Each manifest line has eight '|' fields, which J18 reads back as id, name, producer, size,
	/// song, teaser, relative directory and category. The third song has id "a/b" and a teaser file
	/// that ToSongs never puts, so J19 expects no clip for it and J20 an error. Rap is the text a
	/// list is expected to show for the category field.
	/// </summary>
	const string SongList = "s1|Jadeh|Ali|3|s1.mp3|s1t.mp3|s1/|رپ\ns2|Shab|Reza|4|s2.mp3|s2t.mp3|s2/|رپ\na/b|Bad|X|1|s1.mp3|no.mp3|s1/|رپ", Rap = "\uFB56\uFEAD";
	/// <summary>
	/// Each pair is a four-field link tail and the URL expected to open. The first field that is
	/// not "0" wins: "w.ir|tg|ig|bz" opens the tg link, while "0|0|0|bz" falls through to the
	/// bazaar URL.
	/// </summary>
	static readonly (string, string)[] Links = { ("w.ir|tg|ig|bz", "tg://resolve?domain=tg"), ("w.ir|0|ig|bz", "instagram://user?username=ig"), ("w.ir|0|0|bz", "w.ir"),
		("0|0|0|bz", "bazaar://details?id=bz") };

	internal class Bucket : IDisposable {
		/// <summary>
		/// Ends in "/" so paths can be joined by plain concatenation.
		/// </summary>
		public string Dir = Directory.CreateTempSubdirectory().FullName + "/";
		public StorageServer Server;
		/// <summary>
		/// Captured before the constructor replaces it, so Dispose can put it back.
		/// </summary>
		readonly IWebProxy proxy = WebRequest.DefaultWebProxy;
		public Bucket() {
			Server = new StorageServer(Dir);
			RKDictionary.storageAddress = Server.Address;
			Proxy(Server.Address);
		}
		/// <summary>
		/// With null, the proxy is set to port 1 on loopback, which J17 uses to make the store show
		/// Offline.
		/// </summary>
		public static void Proxy(string address) { WebRequest.DefaultWebProxy = new WebProxy(address ?? "http://127.0.0.1:1/"); }
		public void Put(string path, string text = null) {
			Directory.CreateDirectory(Path.GetDirectoryName(Dir + path));
			// Without text, paths ending in "3" (the mp3 files) get the song fixture and
			// everything else gets the cover image; either way an existing file is overwritten.
			if (text == null) File.Copy(TestData + (path.EndsWith("3") ? "/song.mp3" : "/cover.png"), Dir + path, true); else File.WriteAllText(Dir + path, text, Encoding.UTF8);
		}
		/// <summary>
		/// The proxy is restored first, then the server is disposed, then the whole temporary tree
		/// is deleted.
		/// </summary>
		public void Dispose() {
			WebRequest.DefaultWebProxy = proxy;
			Server.Dispose();
			Directory.Delete(Dir, true);
		}
	}

	static Bucket Fresh() {
		Game.New();
		Load("Home");
		Frame();
		return new Bucket();
	}

	static T Of<T>() => C<T>(typeof(T).Name);
	static bool On(string name) => O(name).activeSelf;
	/// <summary>
	/// Joins the names that are active with spaces, so "Content" alone means Offline is hidden, and
	/// "" means none is active.
	/// </summary>
	static string Shown(params string[] names) => string.Join(" ", Array.FindAll(names, On));
	static int P(string key) => PlayerPrefs.GetInt(key);
	static int Logs(string name) => Answers.Logged.FindAll(e => e.Key == name).Count;
	static GameObject Item(string template, int i) {
		Transform grid = O(template).transform.parent;
		// Waits until the grid has an active child at index i; index 0 is the hidden template.
		RunUntil(() => grid.childCount > i && grid.GetChild(i).gameObject.activeSelf);
		return grid.GetChild(i).gameObject;
	}
	/// <summary>
	/// Reads the Texts of the given child indexes and joins them with "|", for example "JADEH|Ali|3
	/// MB".
	/// </summary>
	static string Txt(GameObject go, params int[] kids) => string.Join("|", Array.ConvertAll(kids, i => go.transform.GetChild(i).GetComponent<Text>().text));
	static bool Faded() => C<RKFadeOut>("White").enabled && C<RKFadeOut>("Circle").enabled;
	/// <summary>
	/// Two frames give the reconnect attempt time to update the panels.
	/// </summary>
	static void Retry() { Of<RKConnect>().retry(); Frames(2); }

	static void Opened(string url) {
		// Links that are not bazaar links are expected among the opened URLs, while bazaar links
		// are checked as a VIEW intent aimed at the store's package.
		if (!url.StartsWith("bazaar")) { Assert.Equal(url, OpenedUrls[^1]); return; }
		var i = Intents[^1];
		Assert.Equal("android.intent.action.VIEW com.farsitel.bazaar " + url, i.Call<string>("getAction") + " " + i.Call<string>("getPackage") + " " + i.Call<AndroidJavaObject>("getData").Call<string>("toString"));
	}

	static void Open(GameObject button, string scene) {
		// A frame runs first so the scene's scripts have started before the click.
		Frame();
		Game.Click(button, button.GetComponent<RKCallDirectory>().CallDir);
		Wait(scene);
	}

	static void Wait(string scene) {
		RunUntil(() => Application.loadedLevelName == scene);
		// One more frame lets the new scene's scripts run once before the test reads them.
		Frame();
	}

	static string Dir(GameObject go) => go.GetComponent<RKCallDirectory>().DirectoryName;

	/// <summary>
	/// Loads Bazaarche and opens Songs through its "new" button. It returns the three song rows in
	/// manifest order, skipping template child 0.
	/// </summary>
	static GameObject[] ToSongs(Bucket b) {
		b.Put("new/manifest", SongList);
		foreach (string p in new[] { "new/front", "s1/albumart", "s2/albumart", "s1.mp3", "s2.mp3", "s1t.mp3", "s2t.mp3" }) b.Put(p);
		Load("Bazaarche");
		Open(O("Songs"), "Songs");
		return new[] { Item("Row", 1), Item("Row", 2), Item("Row", 3) };
	}

	[Fact]
	public void J17_StoreConnectsAndShowsBannerAndBalance() {
		using var b = Fresh();
		b.Put("banner/banner");
		b.Put("banner/disabled", "1");
		// With the proxy set to null, connecting fails and only Offline shows.
		Bucket.Proxy(null);
		Load("Bazaarche");
		Retry();
		Assert.Equal("Offline", Shown("Content", "Offline"));
		// After content has shown, a later failed retry does not bring Offline back.
		Bucket.Proxy(b.Server.Address);
		Frame();
		Assert.Equal("Content", Shown("Content", "Offline"));
		Bucket.Proxy(null);
		Retry();
		Assert.Equal("Content", Shown("Content", "Offline"));
		Assert.Equal(2, Logs("Bazaarche First Page Views"));

		RunUntil(() => On("Banner"));
		// The banner texture comes from the cover fixture, and the "disabled" file keeps its
		// button non-interactable.
		Assert.Equal(3, C<RawImage>("Banner").texture.height);
		Assert.False(C<Button>("Banner").interactable);
		Assert.True(Faded());
		// Without the flag, a retry ends with the banner hidden.
		File.Delete(b.Dir + "banner/disabled");
		Retry();
		RunUntil(Faded);
		Assert.False(On("Banner"));

		// Each link tail is logged as the sponsor URL when Bazaarche loads, and clicking the
		// banner opens it; four pairs give four clicks.
		foreach (var (link, url) in Links) {
			b.Put("banner/link", "1|" + link);
			int views = Logs("Views Of Banner Link");
			Load("Bazaarche");
			RunUntil(() => Logs("Views Of Banner Link") > views);
			Assert.EndsWith((string)Answers.Logged.FindLast(e => e.Key == "Views Of Banner Link").Value["Sponsor Url"], url);
			Click("Banner", Of<RKLoadBannerLink>().OpenURL);
			Opened(url);
		}
		Assert.Equal(4, Logs("Clicks On Banner Link"));

		// The balance reads "9/9" before the VIP purchase and "VIP" after it.
		Assert.Equal("9/9", C<Text>("Balance").text);
		SoomlaStore.MarketPays = true;
		StoreInventory.BuyItem(LocalStoreAssets.VIP_ID);
		Frames(2);
		Assert.Equal("VIP", C<Text>("Balance").text);
		Of<RKCreditsControl>().openStore();
		LoadedAfterFrame("Buy");
		Load("Bazaarche");
		Of<RKCreditsControl>().openDownloadManager();
		LoadedAfterFrame("DownloadsList");
	}

	[Fact]
	public void J18_SectionsListItemsAndGoBack() {
		using var b = Fresh();
		// Each ';' part is "directory:manifest". Each directory gets that manifest and a front,
		// plus a thumbnail named from the first two characters: "cat" gives "cathumbnail" and
		// "p1albums" gives "p1thumbnail". c2 gets only its thumbnail, so opening it shows Error.
		foreach (string p in ("cat:رپ|c1\nپاپ|c2\n;c1:" + SongList + ";prod:Ali|p1;p1:Ali|p1;p1albums:Jadeh|10-20-30-255|a1\nShab|1-2-3-4|a2\n").Split(';')) {
			string[] f = p.Split(':');
			b.Put(f[0] + "/manifest", f[1]);
			b.Put(f[0] + "/front");
			b.Put(p.Substring(0, 2) + "thumbnail");
		}
		b.Put("c2thumbnail");
		Load("Bazaarche");
		var data = RKDataTransfer.instance;
		Open(O("Categories"), "Categories");
		GameObject item = Item("Item", 1);
		Open(Item("Item", 2), "Categories");
		RunUntil(() => On("Error"));
		// The failed c2 load leaves one cached manifest and front, and two scenes in the back
		// stack.
		Assert.Equal(new[] { 1, 1, 2 }, new[] { data.manifest.Count, data.front.Count, data.LastSceneName.Count });
		Assert.Equal(Rap + "|c1", Txt(item, 0) + "|" + Dir(item));
		Assert.Equal(4, item.GetComponent<RawImage>().texture.width);
		Press(KeyCode.Escape);
		Frame();
		Assert.False(On("Error"));

		Open(item, "Songs");
		GameObject row = Item("Row", 1);
		var song = row.GetComponent<RKSongDataKeeper>();
		// Rows show their number, the name upper-cased, and the category text.
		Assert.Equal("1|JADEH|" + Rap + "|2", Txt(row, 0, 1, 2) + "|" + Txt(Item("Row", 2), 0));
		Assert.Equal(SongList.Split('\n')[0], string.Join("|", song.songID, song.songName, song.producer, song.size, song.songAddress, song.clipAddress, song.relativeAddress, song.category));
		Press(KeyCode.Escape);
		Wait("Categories");
		// Escape pops one scene off LastSceneName, while backToHome leaves only Bazaarche.
		Assert.Equal(new[] { "Bazaarche", "Categories" }, data.LastSceneName);
		C<RKNavigateHandler>("Navigate").backToHome();
		Wait("Bazaarche");
		Assert.Equal(new[] { "Bazaarche" }, data.LastSceneName);

		Open(O("Producers"), "Producers");
		Assert.Equal("Ali", Txt(Item("Item", 1), 0));
		Open(Item("Item", 1), "BestAll");
		// Best and All open the producer's directory with "best" and "albums" appended.
		Assert.Equal("p1best p1albums", Dir(O("Best")) + " " + Dir(O("All")));
		Open(O("All"), "Albums");
		GameObject album = Item("Item", 1);
		// An album line's second field gives its tint, "10-20-30-255" as RGBA.
		Assert.Equal(new Color32(10, 20, 30, 255), (Color32)album.GetComponent<RawImage>().color);
		Assert.Equal("2|JADEH|1|a1", Txt(album, 1, 3) + "|" + Txt(Item("Item", 2), 1) + "|" + Dir(album));
		Assert.Same(data.front[2], album.transform.GetChild(0).GetComponent<RawImage>().texture);
		Assert.True(Faded());
	}

	[Fact]
	public void J19_TeaserStreamsOncePerRow() {
		using var b = Fresh();
		var rows = ToSongs(b);
		var teaser = C<RKSongTeaserPlayer>("Teaser");
		var player = teaser.teaserPlayer;
		Transform[] play = Array.ConvertAll(rows, r => r.transform.GetChild(3));
		Func<int, Sprite> icon = i => play[i].GetChild(1).GetComponent<Image>().sprite;
		Action<int> click = i => Game.Click(play[i].gameObject, teaser.StreamTeaser);
		click(0);
		// The first click streams the teaser and keeps the clip on the row, so the third click
		// replays the same clip without fetching it again.
		RunUntil(() => player.isPlaying);
		var keep = Array.ConvertAll(rows, r => r.GetComponent<RKSongDataKeeper>());
		AudioClip clip = player.clip;
		Assert.Same(clip, keep[0].clip);
		Assert.Same(teaser.stopSprite, icon(0));
		click(0);
		Assert.False(player.isPlaying);
		Assert.Same(teaser.playSprite, icon(0));
		click(0);
		Assert.True(player.isPlaying && player.clip == clip);
		click(1);
		Assert.Same(teaser.playSprite, icon(0));
		RunUntil(() => player.isPlaying && player.clip == keep[1].clip);
		click(2);
		// Row 2's teaser file is missing, so its loading indicator goes away with no clip and
		// nothing playing.
		RunUntil(() => !play[2].GetChild(0).gameObject.activeSelf);
		Assert.False(player.isPlaying);
		Assert.Null(keep[2].clip);
		// Three plays were logged: row 0 first, row 0 again, and row 1.
		Assert.Equal(3, Logs("Most Listened Song"));

		// A server that never answers holds a download open: a second click on its row, or a
		// frame, starts no other; a click on another row ends it.
		click(0);
		// Port 0 lets the system choose a free port; the listener accepts a connection but never
		// replies.
		using var hang = new TcpListener(IPAddress.Loopback, 0);
		hang.Start();
		RKDictionary.storageAddress = "http://" + hang.LocalEndpoint + "/";
		click(2);
		Frame();
		click(2);
		using TcpClient request = hang.AcceptTcpClient();
		// The single request has been accepted; the pause gives any second request time to arrive
		// before Pending is checked.
		Thread.Sleep(100);
		Assert.False(hang.Pending());
		click(0);
		Run(0.5f);
		click(0);
		Assert.False(player.isPlaying);
		Assert.Equal(5, Logs("Most Listened Song"));
	}

	[Fact]
	public void J20_DownloadSpendsACredit() {
		using var b = Fresh();
		var rows = ToSongs(b);
		var save = C<RKDownloadAndSave>("Download");
		Action<int> attempt = i => Game.Click(rows[i], rows[i].GetComponent<RKDownloadAttempt>().attempt);
		Action<int> open = i => { attempt(i); RunUntil(() => On("Panel")); };
		// The Wait panel shows at once, and the song panel replaces it when the data arrives.
		attempt(0);
		Assert.True(On("Wait"));
		RunUntil(() => On("Panel"));
		Assert.Equal("JADEH|Ali|3 MB|s1", Txt(O("Panel"), 1, 2, 3) + "|" + Answers.Logged[^1].Value["Song ID"]);
		Assert.Equal(4, C<RawImage>("Panel00").texture.width);
		Click("Download", save.downloadSave);
		RunUntil(() => On("Done"));
		string dir = Data + "/Downloads/s1/";
		Assert.Equal(File.ReadAllBytes(TestData + "/song.mp3"), File.ReadAllBytes(dir + "s1.mp3"));
		Assert.True(File.Exists(dir + "front"));
		// The download writes the mp3, the cover and a "name|producer" manifest under
		// Downloads/<id>, stores the name, and leaves both panels hidden.
		Assert.Equal(new[] { "JADEH|Ali", "JADEH", "100", "1", "" }, new[] { File.ReadAllText(dir + "manifest"), PlayerPrefs.GetString("s1SongName"), C<Text>("Progress3").text, C<Image>("Progress4").fillAmount + "", Shown("Panel", "Progress") });
		// Credits drop from 9 to 8 for the one finished download.
		Assert.Equal(new[] { 8, 1, 1 }, new[] { P("Credits"), P("s1Downloaded"), Logs("Most Downloaded Song") });

		open(1);
		save.downloadSave();
		save.cancelDownload();
		Run(0.5f);
		// Cancelling right after starting leaves no song folder behind.
		Assert.False(Directory.Exists(Data + "/Downloads/s2"));
		Assert.Equal("", Shown("Panel", "Progress"));
		// A missing mp3 ends in Error. Song "a/b" shows Error as soon as its download starts.
		// Neither case spends a credit, so credits stay at 8.
		File.Delete(b.Dir + "s2.mp3");
		open(1);
		save.downloadSave();
		RunUntil(() => On("Error"));
		O("Error").SetActive(false);
		save.abort();
		Assert.False(On("Panel"));
		open(2);
		save.downloadSave();
		Assert.True(On("Error"));
		Assert.Equal(new[] { 8, 4 }, new[] { P("Credits"), Logs("Most Viewed Song") });

		PlayerPrefs.SetInt("Credits", 0);
		// With zero credits, a song not yet downloaded shows No Credits. A downloaded one goes
		// straight to Done without the Wait panel.
		attempt(1);
		Assert.True(On("No Credits"));
		attempt(0);
		Assert.Equal("JADEH", Txt(O("Done"), 1));
		Assert.False(On("Wait"));

		// After a VIP purchase, a download spends nothing, so credits stay at 0 while s2 is marked
		// as downloaded.
		SoomlaStore.MarketPays = true;
		StoreInventory.BuyItem(LocalStoreAssets.VIP_ID);
		SoomlaStore.MarketPays = false;
		rows = ToSongs(b);
		open(1);
		Click("Download", C<RKDownloadAndSave>("Download").downloadSave);
		RunUntil(() => On("Done"));
		Assert.Equal(new[] { 0, 1 }, new[] { P("Credits"), P("s2Downloaded") });
	}

	[Fact]
	public void J22_GiftCodeGrantsCreditsOnce() {
		using var b = Fresh();
		Load("Bazaarche");
		Frame();
		var gift = Of<RKGiftCard>();
		Action<string, string> apply = (code, shown) => {
			gift.gameObject.SetActive(true);
			gift.enteredCode.text = code;
			Game.Click(gift.gameObject, gift.applyCode);
			RunUntil(() => On(shown));
			O(shown).SetActive(false);
		};
		for (int i = 0; i < 4; i++) {
			// A gift line reads code, credits, four link fields, then texts. Four codes of 5
			// credits each take the balance from 9 to 29.
			b.Put("gift/manifest", "G" + i + "|5|" + Links[i].Item1 + "|سلام|x|کانال");
			apply("G" + i, "Gift");
			gift.OpenURL();
			Opened(Links[i].Item2);
		}
		Assert.Equal("\uFEE1\uFE8E\uFEE0\uFEB3|\uFEDD\uFE8E\uFEE7\uFE8E\uFB90|+5", Txt(O("Gift"), 0, 1, 2));
		Assert.Equal(new[] { 29, 29, 4, 4 }, new[] { P("Credits"), P("TotalCredits"), Logs("Successfully Used Gift Card"), Logs("Clicks On Gift Card Link") });
		// A code already used, a code not in the manifest, and a missing manifest each show their
		// own panel and leave credits unchanged.
		apply("G3", "Used Before");
		apply("G9", "Not Correct");
		File.Delete(b.Dir + "gift/manifest");
		apply("G9", "Gift Offline");
		Assert.Equal(29, P("Credits"));
		gift.OpenInsta();
		Opened("instagram://user?username=sample.channel");
		gift.OpenTele();
		Opened("tg://resolve?domain=sample_channel");
	}
}
