/*
 * Keeps game-wide settings in static fields: the project type, display constants, player options
 * and best times per rules name. init runs once per process, loading saved data from data.xml in
 * the persistent data path before applying the volume and creating the analytics, music,
 * screenshot and quit helper objects; shutdown saves those values back. The grid helpers convert
 * rules-file grid coordinates to world positions, offset by the shift cGameData sets while loading
 * a rules file.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;


public class cGlobal : MonoBehaviour {
	
	/// <summary>
	/// Selects which main menu cMainMenu shows and which link init chooses.
	/// </summary>
	public static cEnums.ePROJECT m_project = cEnums.ePROJECT.ePYRAMID;

	public static bool m_isAnaliticOn = true;
	public static bool m_isMacVersion = false;	
	public static string m_urlMacVersion = "http://www.solitaire-portal.example/stats/mac/lucky-spider-solitaire.html";
	
	/// <summary>
	/// Guards init so repeated calls, such as each time the menu scene starts, return at once.
	/// </summary>
	private static bool m_isInit = false;
	
	/// <summary>
	/// Name of the rules resource to load; cMainMenu sets it before loading the Game scene.
	/// </summary>
	public static string m_rulesFilename = "juvenile";
		
	public static float m_shiftByOpenCards = 25;
	public static float m_shiftByCloseCards = 5;
	private static float m_gridSpecialShiftX = 0;
	private static float m_gridSpecialShiftY = 0;

	public static Color m_canPickUpHighlight = Color.red;
	public static Color m_canDropHighlight = Color.green;
	
	public static float m_flyCardSpeed = 8.0F;
		
	/// <summary>
	/// Keyed by rules name; filled by load and written out by save.
	/// </summary>
	public static Dictionary<string, float> m_bestTimes;	// рекорды времени для игр
	
	// настройки
	public static int m_backgroundIndex = 1;
	public static int m_cardsBackIndex = 1;
	public static int m_cardsSetIndex = 1;
	public static float m_gameVolume = 1.0F;
	public static float m_musicVolume = 1.0F;

	/// <summary>
	/// Order matters: load must run before the volume is applied so AudioListener gets the saved
	/// value rather than the default.
	/// </summary>
	public static void init() {
		if (m_isInit) return;
		
		m_isInit = true;

		if (m_project == cEnums.ePROJECT.eSPIDER) {
			m_urlMacVersion = "http://www.solitaire-portal.example/stats/mac/lucky-spider-solitaire.html";
		} else if (m_project == cEnums.ePROJECT.ePYRAMID) {
			m_urlMacVersion = "http://www.solitaire-portal.example/stats/mac/lucky-pyramid-solitaire.html";
		}


		if (m_isAnaliticOn) {
			// Each helper is created as a new scene object carrying a single component.
			GameObject objAnalytics = new GameObject(); objAnalytics.name = "Unity Analytics";	objAnalytics.AddComponent<UnityAnalyticsIntegration>();
		}

		load();
		
		AudioListener.volume = m_gameVolume;
		
		GameObject mm = Instantiate(Resources.Load("MusicManager")) as GameObject;
		mm.name = "Music Manager";

		GameObject objScreenshotMaker = new GameObject(); objScreenshotMaker.name = "ScreenshotMaker"; objScreenshotMaker.AddComponent<cScreenshotMaker>();

		GameObject objQuitByButton = new GameObject(); objQuitByButton.name = "QuitListener"; objQuitByButton.AddComponent<cQuitListener>();
	}
	
	public static void shutdown() {
		if (m_isMacVersion) {
			Application.OpenURL(m_urlMacVersion);			// Ссылка на новый продукт!
		}

		// The time is sent only when quitting from the Game scene.
		if (Application.loadedLevelName == "Game") {
			cGame.analyticSendTime();
		}

		save();
	}

	/// <summary>
	/// Определяет числовое смещение x и y, которое зависит от выбранной игры.
	/// Нужено (например), чтобы сместить все подложенные места под кости в сторону центра, при этом откорректировав их координаты.
	/// </summary>
	/// <param name="sx">Смещение по оси x.</param>
	/// <param name="sy">Смещение по оси y.</param>
	public static void setGridSpecialShift(float sx, float sy) {
		// Affects only positions computed after this call; positions already converted are not
		// moved.
		m_gridSpecialShiftX = sx;
		m_gridSpecialShiftY = sy;
	}

	/// <summary>
	/// Преобразование grid-идентификатора x -> экранное значение x.
	/// </summary>
	/// <returns>Экранное значение.</returns>
	/// <param name="mx">Идентификатор grid-пространства (по х).</param>
	public static float gridToRealX(float mx) {
		// Each grid column is 140 units wide starting at -630: mx 2 with no shift gives -630 + 280
		// = -350.
		return -630 + mx * 140 + m_gridSpecialShiftX;
	}
	
	/// <summary>
	/// Преобразование grid-идентификатора y -> экранное значение y.
	/// </summary>
	/// <returns>Экранное значение.</returns>
	/// <param name="my">Идентификатор grid-пространства (по у).</param>
	public static float gridToRealY(float my) {
		// Grid rows run downward in world space, 200 units each: my 1.5 gives -300.
		return -my * 200;
	}
	
	/// <summary>
	/// Преобразование grid-идентификатора в экранные значения.
	/// </summary>
	/// <returns>Вектор экранного начала клетки.</returns>
	/// <param name="mx">Идентификатор grid-пространства (по х).</param>
	/// <param name="my">Идентификатор grid-пространства (по у).</param>
	public static Vector3 gridToReal(float mx, float my) {
		return new Vector3(gridToRealX(mx), gridToRealY(my), 0);
	}
	
	private static void setDefaultData() {
		// A new dictionary replaces any previous one, so the best times start from exactly these
		// entries.
		m_bestTimes = new Dictionary<string, float>();

		float big = 1000000;
		// Every listed rules name starts at 1000000; Add throws on a repeated key, so each name
		// may appear only once.
		m_bestTimes.Add("spider-one-suit", big);
		m_bestTimes.Add("spider-two-suit", big);
		m_bestTimes.Add("spider-four-suit", big);
		
		m_bestTimes.Add("spiderette", big);
		m_bestTimes.Add("spiderette-double", big);
		
		m_bestTimes.Add("scorpion", big);
		m_bestTimes.Add("scorpion-double", big);

		m_bestTimes.Add("beetle", big);

		m_bestTimes.Add("scarab", big);

		m_bestTimes.Add("simple-simon", big);

		m_bestTimes.Add("will-othe-wisp", big);
		m_bestTimes.Add("full-moon", big);


		m_bestTimes.Add("spiders-cells", big);

		m_bestTimes.Add("galaxy", big);
		
		m_bestTimes.Add("yukon", big);
		
		m_bestTimes.Add("40-thieves", big);
		

		m_bestTimes.Add("pyramid", big);
		m_bestTimes.Add("pyramid-double", big);

		m_bestTimes.Add("block-fourteen", big);
		m_bestTimes.Add("eighteens", big);
		m_bestTimes.Add("fifteens", big);
		m_bestTimes.Add("fourteen-out", big);
		m_bestTimes.Add("haden", big);
		m_bestTimes.Add("thirteens", big);
		m_bestTimes.Add("tens", big);
		m_bestTimes.Add("peony", big);
		m_bestTimes.Add("number-fourteen", big);
		m_bestTimes.Add("juvenile", big);

		// настройки
		m_gameVolume = 1.0F;
		// These values override the field initialisers, since load always calls this method first.
		m_musicVolume = 0.5F;
		m_backgroundIndex = 1;
		m_cardsBackIndex = 1;
		m_cardsSetIndex = 0;
	}

	private static void save() {
		string filename = Application.persistentDataPath+"/"+"data.xml";
		// The file is overwritten each time it is saved. Values are written with the invariant
		// number format, and load parses them back the same way, whatever the locale.
		StreamWriter fileWriter=new StreamWriter(filename);
		fileWriter.WriteLine("<?xml version='1.0' encoding='windows-1251' ?>");
		fileWriter.WriteLine("<data>");
		
		fileWriter.WriteLine("\t<gameVolume>"+m_gameVolume.ToString(CultureInfo.InvariantCulture)+"</gameVolume>");
		fileWriter.WriteLine("\t<musicVolume>"+m_musicVolume.ToString(CultureInfo.InvariantCulture)+"</musicVolume>");
		fileWriter.WriteLine("\t<backgroundIndex>"+m_backgroundIndex+"</backgroundIndex>");
		fileWriter.WriteLine("\t<cardsBackIndex>"+m_cardsBackIndex+"</cardsBackIndex>");
		fileWriter.WriteLine("\t<cardsSetIndex>"+m_cardsSetIndex+"</cardsSetIndex>");

		// One element per dictionary entry, written in the dictionary's enumeration order.
		foreach(KeyValuePair<string,float> e in m_bestTimes) {
			fileWriter.WriteLine("\t<best-time rules='"+e.Key + "' time='"+e.Value.ToString(CultureInfo.InvariantCulture)+"' />");
		}
		
		fileWriter.WriteLine("</data>");
		fileWriter.Close();
		
		Debug.Log("save to " + filename);
	}

	private static void load() {
		// Defaults are set first, so a missing file, unreadable XML or absent elements leave
		// default values in place.
		setDefaultData();

		string filename = Application.persistentDataPath+"/"+"data.xml";
		StreamReader fileReader;
		try{
			fileReader=new StreamReader(filename);
		}catch{
			// Any failure opening the file returns quietly, keeping the defaults.
			return;
		}
		
		string xmlText=fileReader.ReadToEnd();
		fileReader.Close();
    	XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		
    	try{
			doc.LoadXml(xmlText);
		}catch{
			return;
		}
			
    	XmlNodeList data = doc.GetElementsByTagName("data");
		for (int i=0; i<data[0].ChildNodes.Count; ++i){
			XmlNode node=data[0].ChildNodes[i];
			
			if(node.Name=="gameVolume"){
				m_gameVolume=float.Parse(node.InnerText, CultureInfo.InvariantCulture);
			}else if(node.Name=="musicVolume"){
				m_musicVolume=float.Parse(node.InnerText, CultureInfo.InvariantCulture);
			}else if(node.Name=="backgroundIndex"){
				m_backgroundIndex = int.Parse(node.InnerText);
			}else if(node.Name=="cardsBackIndex"){
				m_cardsBackIndex=int.Parse(node.InnerText);
			}else if(node.Name=="cardsSetIndex"){
				m_cardsSetIndex = int.Parse(node.InnerText);
			}else if(node.Name=="best-time"){
				string r = node.Attributes.GetNamedItem("rules").InnerText;
				float time = float.Parse(node.Attributes.GetNamedItem("time").InnerText, CultureInfo.InvariantCulture);
				// The indexer overwrites known names and adds any unknown ones instead of
				// rejecting them.
				m_bestTimes[r] = time;
			}
		}		
	}
	
	/// <summary>
	/// Returns a new array of the given size with every element set to content: (3, -1) gives {-1,
	/// -1, -1}, and size 0 gives an empty array.
	/// </summary>
	public static int[] createUniformArray(int arraySize, int content) {
		int[] res = new int[arraySize];
		for (int i=0;i<res.Length;i++) {
			res[i] = content;
		}
		return res;
	}
}
