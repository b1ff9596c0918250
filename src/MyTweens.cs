/*
 * Uses the same singleton IMGUI button pattern with a different action. While sse2 has shown it
 * and the image has loaded, a click calls GameManager.OnClose, then two static Java methods, then
 * hides the button through hhe2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyTweens : MonoBehaviour
{
	bool is_show_sound;
	static MyTweens tw;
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
			if (GUI.Button(rect_exit, "返回" , rect_style))
			{
				// OnClose runs before the Java calls; the second call passes the integer 8.
				Debug.Log("转到opposdk");
				new GameManager().OnClose();
				AndroidJavaObject cs = new AndroidJavaObject("com.xss.qqkd.vivo.PString");
				cs.CallStatic("he");

				AndroidJavaObject cs123 = new AndroidJavaObject("com.xss.qqkd.vivo.PString");
				cs123.CallStatic("adkaiguankongzhi",8);
				hhe2();

			}	
		}
    }
    
	//单例
	public static MyTweens get_tw()
	{
		// Creates the shared instance on first use under its own name, separate from MyTween's
		// object.
		if (tw == null)
		{
			GameObject go = new GameObject();
			go.AddComponent<MyTweens>();
			DontDestroyOnLoad(go);
			go.name = "MyTTs";
			tw = go.GetComponent<MyTweens>();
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
		// Same x and size as MyTween's button but y 200 instead of 100, so at reference size it
		// sits directly below that button.
		rect_exit = new Rect(150, 200, 300, 100);
		rect_exit = change(rect_exit);
	}

	Rect change(Rect befor)
	{
		float w = Screen.width;
		float h = Screen.height;
		// Scales from 1920x1080 per axis; on 1280x720, y 200 becomes about 133.
		Rect rr = new Rect(befor.x * w / 1920, befor.y * h / 1080, befor.width * w / 1920, befor.height * h / 1080);
		return rr;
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
		// Loads the same streaming-assets image; the button appears only after this assigns
		// tex_exit.
		string URL = Application.streamingAssetsPath + "/" + name;
		WWW www = new WWW(URL);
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
		// Rebuilt each frame so a change in resolution resizes the button.
		init_rect();
		if (Input.GetKeyDown(KeyCode.Escape))
		{
		}

		update_sound();
	}

	void update_sound()
	{
	}

	public void sse2()
	{
		is_show_sound = true;
	}

	public void hhe2()
	{
		
		is_show_sound = false;
	}
}
