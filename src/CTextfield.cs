/*
 * Draws a centred player-name text field in Unity's immediate-mode GUI, with a red label below
 * showing the character code of the last character typed.
 */
using UnityEngine;
using System;
 
public class CTextfield : MonoBehaviour
{
	public string Playname		 = "Player";
	
	/// <summary>
	/// The clear text colour, shared by the field and the full-screen button, makes both draw no
	/// visible text.
	/// </summary>
	public GUIStyle textfieldGUIStyle = new GUIStyle()	{ alignment = TextAnchor.MiddleLeft, fontSize = 40, normal = {textColor = Color.clear} };
	public GUIStyle labelGUIStyle	  = new GUIStyle()	{ alignment = TextAnchor.MiddleLeft, fontSize = 40, normal = {textColor = Color.red} };
	public CKeyboard Keyboard		  = new CKeyboard("PLAYERNAME", false, false, false, false, "placeholder");
	
	String test = String.Empty;
    void Start() {
    }
	void OnGUI()
	{
		// While the keyboard is shown, a tap anywhere sets Keyboard.active to false.
		if(CKeyboard.visible)
			if(GUI.Button(new Rect(0,0, Screen.width, Screen.height),string.Empty,textfieldGUIStyle))
				Keyboard.active=false;
		
		String temp = Playname;
		Playname = GUI.TextField(new Rect( (Screen.width / 2) -  150, ((Screen.height / 2) - 75) - 85, 300, 150), Playname, 15, textfieldGUIStyle);
		
	    if(Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Return)
            Playname = "Done";
		if(Event.current.keyCode == KeyCode.Return)
		    Playname = "Done";
        
		if( temp != Playname && Playname.Length>0)
		{
			// The label shows the numeric code of the last character, such as "65" for A, or
			// "Enter" for a newline.
			test = (int)Playname[Playname.Length-1]+"";
            Debug.Log("1");
			if(Playname[Playname.Length-1]=='\n')
			   test="Enter";
		}
		
		GUI.Label	(new Rect( (Screen.width / 2) -  150, ((Screen.height / 2) - 75) + 85, 300, 150), test, labelGUIStyle);
	}
}
