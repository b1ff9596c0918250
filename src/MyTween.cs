/*
 * Draws an IMGUI button only while it is shown and its background image has loaded; a click makes
 * native Java static calls and calls GameManager.OnReload. get_tw creates the one persistent
 * instance, sse shows the button, and hhe or a click hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyTween : MonoBehaviour
{
	bool is_show_sound;
	static MyTween tw;
	Texture tex_exit;

	Rect rect_exit;

	float screen_width;
	float screen_height;

	private void OnGUI()
	{
		if (!tex_nul())
		{
			
		    draw_exit();
			
		 }
	}
    //一直画的
    void draw_exit()
    {
		if (is_show_sound)
		{
			GUIStyle rect_style = new GUIStyle();
			rect_style.alignment = TextAnchor.MiddleCenter;
			rect_style.fontSize = 30;
			rect_style.normal.textColor = Color.white;//字体颜色
			rect_style.normal.background = (Texture2D)tex_exit;//背景样式

			//常驻
			if (GUI.Button(rect_exit, "看视频复活？", rect_style))
			{
				// Calls two static Java methods on the same class in this order, then reloads
				// through GameManager and hides the button.
				AndroidJavaObject cs = new AndroidJavaObject("com.xss.qqkd.vivo.PString");
				cs.CallStatic("he2");
				AndroidJavaObject cs2 = new AndroidJavaObject("com.xss.qqkd.vivo.PString");
				cs2.CallStatic("shiping");
				Debug.Log("转到opposdk");
				new GameManager().OnReload();
				hhe();
			}
		}
    }
    
	//单例
	public static MyTween get_tw()
	{
		// Builds a GameObject on first use and keeps it across scene loads, so every caller gets
		// the same instance.
		if (tw == null)
		{
			GameObject go = new GameObject();
			go.AddComponent<MyTween>();
			DontDestroyOnLoad(go);
			go.name = "MyTT";
			tw = go.GetComponent<MyTween>();
		}
		return tw;
	}

	bool tex_nul()
	{
		return tex_exit == null;
	}

	public void addC(string  str)
	{
		int i = int.Parse(str);
	}

	void init_rect()
	{
		rect_exit = new Rect(150, 100, 300, 100);
		rect_exit = change(rect_exit);
	}

	Rect change(Rect befor)
	{
		float w = Screen.width;
		float h = Screen.height;
		// The rect is authored for 1920x1080 and scaled per axis; on 960x540, (150,100,300,100)
		// becomes (75,50,150,50).
		Rect rr = new Rect(befor.x * w / 1920, befor.y * h / 1080, befor.width * w / 1920, befor.height * h / 1080);
		return rr;
	}

	public void sse()
	{
		is_show_sound = true;
	}

	public void hhe()
	{
		
		is_show_sound = false;
	}

	// Use this for initialization
	void Start()
	{
		screen_width = Screen.width;
		screen_height = Screen.height;
		init_rect();
		load_tex();
		show_start();
	}

	void show_start()
	{
	}

	void show_start_ad()
	{
	}

	void load_tex()
	{
		StartCoroutine(Loadexit("bin/Data/oppojqqd.png"));
	}


	IEnumerator Loadexit(string name)
	{
		string URL = Application.streamingAssetsPath + "/" + name;
		WWW www = new WWW(URL);
		// Polls each frame until the streaming-assets request finishes; until then tex_exit stays
		// null and OnGUI draws nothing.
		while (!www.isDone)
		{
			yield return 0;
		}
		yield return www;
		tex_exit = www.texture;
	}

	// Update is called once per frame
	void Update()
	{
		// Recomputed every frame so the button follows changes in screen size.
		init_rect();
		if (Input.GetKeyDown(KeyCode.Escape))
		{
		}

		update_sound();
	}

	void update_sound()
	{
	}
}
