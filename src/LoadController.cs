/*
 * Drives the loading screen: it may download a cached script bundle, then downloads the XML data
 * bundle and parses each listed XML text into typed objects on a worker thread. Finally it opens
 * the City module, after a Guide popup for one user state. Progress is split into bands drawn by
 * SetProgress: the script download fills 0–10%, the XML download 0–20%, and parsing 20–100%.
 * Parsing ends with OnLoadXmlComplete asking GlobalModel to initialize, and GlobalModel's
 * "Complete" notification, observed since Start, triggers module loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using UnityEngine;
using WP.Plugins;

public class LoadController : Controller
{
	private GameObject mAnimation			= null;
	private UILabel	mProgressLabel			= null;
	private XmlModel mXmlModel				= null;
	private GlobalModel mGlobalModel		= null;
	
	protected override void Start()
	{
		mAnimation			= UnityHelper.GetObject(transform, "Animation");
		mProgressLabel		= UnityHelper.GetLabel(transform, "ProgressLabel");
		mXmlModel			= ModelManager.GetModel<XmlModel>();
		mGlobalModel	    = ModelManager.GetModel<GlobalModel>();
		// Registered before any loading starts, so GlobalModel's "Complete" notification is
		// observed whenever it arrives; OnLoadDataComplete removes it again.
		mGlobalModel.AddObserver("Complete",OnLoadDataComplete);
		SetProgress(0f);
		LoadScript();
	}

	private void LoadScript()
	{
		// A ScriptVersion of zero or below skips the script bundle and goes straight to the XML
		// bundle.
		if (Config.ScriptVersion <= 0)
		{
			LoadXml();
		}
		else
		{
			StartCoroutine(LoadRemoteScript());
		}
	}

	private void LoadXml()
	{
		StartCoroutine(LoadXmlBundle());
	}

	private void LoadEdiorScript()
	{
	}

	private IEnumerator LoadRemoteScript()
	{
		string path = AssetURI.GetScriptBundlePath(Config.XmlPath, Config.ScriptVersion);
		Logger.Log("Load Script: " + path);
		// The version number doubles as the cache version, so a changed ScriptVersion forces a
		// fresh download while an unchanged one can be served from the cache.
		WWW www = WWW.LoadFromCacheOrDownload(path, Config.ScriptVersion);
		float time = 0f;
		while (!www.isDone)
		{
			time += Time.deltaTime;
			// If no bytes arrive within 3 seconds, the download is dropped and restarted in a new
			// coroutine. This one then ends, so its loop does not keep running on the disposed
			// request.
			if (time >= 3f && www.progress == 0)
			{
				www.Dispose();
				StartCoroutine(LoadRemoteScript());
				yield break;
			}
			// Scaled into the first 10% of the bar: a download at 50% shows 5%.
			SetProgress(www.progress * 0.1f);
			yield return 1;
		}
		// A failed download or a bundle without a "script" text asset is only logged; loading
		// continues to the XML bundle either way.
		if (www.error != null)
		{ 
			Logger.Log("Error: Load script.ab failed!!\n" + www.error);
		} 
		else
		{
			AssetBundle bundle = www.assetBundle;
			TextAsset script = bundle.Load("script", typeof(TextAsset)) as TextAsset;
			if (script != null)
			{
				ScriptManager.GetInstance().Load(script.bytes);
			} 
		}
		LoadXml();
		www.Dispose();
		yield return null;
	}

	private void LoadEditorXml()
	{
	}
	
	private void LoadLocalXml()
	{
		TextAsset config = AssetManager.Load<TextAsset>("Xml/Config");
		ByteReader reader = new ByteReader(config);
		Dictionary<string,string> configs = reader.ReadDictionary(true);
		List<XmlData> list = new List<XmlData>();
		foreach (KeyValuePair<string,string> item in configs)
		{
			config = AssetManager.Load<TextAsset>("Xml/" + item.Key);
			XmlData data = new XmlData();
			data.name = item.Value;
			data.data = config.text;
			list.Add(data);
		}
		ParseXml(list);
	}

	private IEnumerator LoadXmlBundle()
	{
		string path = AssetURI.GetXmlBundlePath(Config.XmlPath,Config.XmlVersion);
		Logger.Log("Load XML: " + path);
		// Same cache-by-version and 3-second restart scheme as LoadRemoteScript, keyed on
		// XmlVersion.
		WWW www = WWW.LoadFromCacheOrDownload(path, Config.XmlVersion);
		float time = 0f;

		while (!www.isDone)
		{
			time += Time.deltaTime;
			if (time >= 3f && www.progress == 0)
			{
				www.Dispose();
				StartCoroutine(LoadXmlBundle());
				yield break;
			}
			// The XML download fills 0–20%; the bar starts again from 0 here even after the script
			// stage reached 10%.
			SetProgress(www.progress * 0.2f);
			yield return 1;
		}
		if (www.error != null)
		{ 
			Logger.Log("Error: Load xml.assbundle failed!!" + www.error);
			// Unlike the script stage, a failed data bundle stops loading: the request is disposed
			// only in the alert callback, which then returns to login.
			Alert.Show("載入資料包失敗！",string.Empty,1,null,delegate(uint detail) {
				www.Dispose();
				GameManager.GetInstance().RetrunLogin();
			});
		} 
		else
		{
			AssetBundle bundle = www.assetBundle;
			TextAsset text = bundle.Load("Config", typeof(TextAsset)) as TextAsset;
			ByteReader byteReader = new ByteReader(text);
			// Config maps each asset name in the bundle (key) to the type name it is parsed into
			// (value); that type name is also the key under which XmlModel stores the result.
			Dictionary<string,string> config = byteReader.ReadDictionary(true);
			List<XmlData> list = new List<XmlData>();
			foreach (KeyValuePair<string,string> pair in config)
			{
				TextAsset asset = bundle.Load(pair.Key, typeof(TextAsset)) as TextAsset;
				XmlData data = new XmlData();
				data.name = pair.Value;
				data.data = asset.text;
				list.Add(data);
			}
			// Every text has already been read into XmlData strings, so the bundle and its loaded
			// assets can be unloaded before parsing starts.
			bundle.Unload(true);
			ParseXml(list);
			www.Dispose();
		}
	}

	private void ParseXml(List<XmlData> list)
	{
		// Parsing runs on a new thread; progress updates and the completion callback are not
		// called directly but handed to UpdateManager's DelayCallNextFrame.
		Thread thread = new Thread(delegate() 
        {
			int index = 0;
			UpdateManager instance = UpdateManager.GetInstance();
			for (int i = 0; i < list.Count; i++)
        	{
				// A file that fails to parse is logged and left out of XmlModel, but still counts
				// toward progress, so the bar reaches 100% and completion is still scheduled.
				try
				{
					Dictionary<string,object> xmlData = ReadXml(list[i].data,list[i].name);
					mXmlModel.AddXml(list[i].name,xmlData);
				}
				catch (Exception ex)
				{
					Logger.Log("Error: Load " + list[i].name + ".xml failed!" + ex.Message);
				}
				// Maps parsing onto 20–100%: with 4 files, finishing the first gives 1/4 × 0.8 +
				// 0.2 = 0.4.
				float progress = ((float)(++index) / list.Count) * 0.8f + 0.2f;
				instance.DelayCallNextFrame(SetProgress,progress);
			}
			instance.DelayCallNextFrame(OnLoadXmlComplete,null);
        });
        thread.Start();
	}
	
	/// <summary>
	/// Turns one XML text into a dictionary of instances of the type named name: each data element
	/// becomes a new object whose fields are filled from same-named attributes, keyed by the value
	/// of the first field Helper.GetFields yields.
	/// </summary>
	private Dictionary<string, object> ReadXml(string text, string name)
	{
		Type t = Type.GetType(name);
		MemoryStream ms = new MemoryStream(new UTF8Encoding().GetBytes(text));
		XmlTextReader reader = new XmlTextReader(ms);
		// A null resolver keeps the reader from fetching external DTDs or entities.
		reader.XmlResolver = null;
		Dictionary<string, object> list = new Dictionary<string, object>();
		IEnumerable<FieldInfo> fields = Helper.GetFields(t);
		while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element && reader.Name == "data")
            {
				object obj = Activator.CreateInstance(t);
				string keyValue = string.Empty;
				int index = 0;
				foreach (FieldInfo member in fields)
                {
					Type type = member.FieldType;
					if (!type.IsArray)
					{
						string value = reader.GetAttribute(member.Name);
						if (value != null && value != string.Empty)
						{
							try
							{
								object o = TypeHelper.ChangeType(value,type);
								member.SetValue(obj,o);
							}
							catch
							{
								Logger.Log("Set Value Failed!!  Type:" + t.Name + "  Name:" + member.Name);
							}
							// The first field's attribute is the record key; it is captured even
							// when converting it to the field type fails.
							if (index == 0)
							{
								keyValue = value;
							}
						}
						else
						{
							// An element with no value for the first field has no key, so filling
							// stops and the object is dropped at the keyValue check below.
							if (index == 0)
							{
								break;
							}
							// Missing string attributes become string.Empty instead of null;
							// missing attributes of other types keep the field's default value.
							if (type.Name == "String")
							{
								member.SetValue(obj,string.Empty);
							}
						}
					}
					else
					{
						// Arrays are not allocated here: the new instance must already size them,
						// and attributes name1..nameN fill elements 0..N-1, e.g. cost1 goes to
						// cost[0]. An int.Parse failure is not caught in this method and ends the
						// whole file in ParseXml's catch.
						object o = member.GetValue(obj);
						if (o is int[])
						{
							int[] array = (int[])o;
							for (int i = 1; i <= array.Length; i++)
							{
								string s = reader.GetAttribute(member.Name + i);
                            	if (s != null && s != string.Empty)
                            	{
                                	array[i - 1] = int.Parse(s);
                            	}
							}
						}
						else if (o is string[])
						{
							string[] array = (string[])o;
							for (int i = 1; i <= array.Length; i++)
							{
								// String elements take the attribute as is, so a missing attribute
								// leaves null.
								array[i - 1] = reader.GetAttribute(member.Name + i);
							}
						}
					}
					index++;
                }
                if (keyValue != string.Empty)
                {
                    // Indexer assignment: a repeated key replaces the earlier record instead of
                    // throwing.
                    list[keyValue] = obj;
                }
			}
		}
		reader.Close();
		return list;
	}

	private void SetProgress(object value)
	{
		// value must be a boxed float, as every caller in this class passes.
		float flt = (float) value;
		Vector3 position		= mAnimation.transform.localPosition;
		// Slides the animation from x = -180 at 0% to x = 110 at 100%; 0.5 puts it at -35, and the
		// label shows 0.4 as 40%.
		position.x				= -180f + 290f * flt;
		mAnimation.transform.localPosition = position;
		mProgressLabel.text		= "遊戲載入中 " + (flt * 100).ToString("0") + "%...";
	}

	private void OnLoadXmlComplete(object obj)
	{
		mGlobalModel.DoInitializeData();
	}

	private void OnLoadDataComplete(object data)
	{
		// Unsubscribed first so a second "Complete" does not open the modules again.
		mGlobalModel.RemoveObserver("Complete",OnLoadDataComplete);
		UserValue user      = GlobalModel.GetUser();
		// Only this user state shows the Guide popup, with Step taken from step_point, and opens
		// City one second later; every other user goes straight to City.
		if (user.is_newer == 0 && user.step_point == 9000)
        {
			GuideModel model = ModelManager.GetModel<GuideModel>();
			model.Step       = user.step_point;
            GameObject obj   = AssetManager.LoadModule("Guide", null);
            PopupManager.AddPopup(obj, true, false, null);
            UpdateManager.GetInstance().DelayCall(OnLoadModuleComplete, 1f);
        }
        else
        {
            OnLoadModuleComplete();
        }
	}

	private void OnLoadModuleComplete()
	{
		GameObject go = AssetManager.LoadModule("City", null);
        PopupManager.AddPopup(go, true, false, null);
		// The loading screen is hidden only after the City popup has been added.
		ModuleManager.Hide(gameObject,true);
	}

	/// <summary>
	/// Pairs the type name used for parsing (name) with the raw XML text (data).
	/// </summary>
	private class XmlData
	{
		public string name = string.Empty;
		public string data = null;
	}
}
