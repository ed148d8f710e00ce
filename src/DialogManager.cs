using System.Collections.Generic;
using UnityEngine;

/*
 * This code deals with all of the dialog that appear in the game. 
 */

public class DialogManager : MonoBehaviour 
{
	
	/// <summary>
	/// Keyed by dialogName. A name that is already registered keeps its first dialog, and later
	/// registrations under that name are ignored.
	/// </summary>
	public static Dictionary<string, Dialog> dialogs = new Dictionary<string, Dialog>();  // dialogs with proper name string
	/// <summary>
	/// Acts as a stack: the last entry is the visible dialog, and the entries below it stay
	/// inactive until it is removed.
	/// </summary>
	public static List<Dialog> showList = new List<Dialog> (); // track all the dialog shown

	public Dialog[] list;
	public static GameObject shad;
	public DialogManager Instance;

	void Awake() 
	{
		Instance = this;
	}

	// initialisation
	void Start () 
	{
		// loop through prefabs dialogs and register them with the dialog
		for (int i = 0; i < list.Length; i++) {
			list [i].Awake ();
		}
	}

	// Shadow panel is sized to the screen and centered on it
	// Shadow starts hidden
	public static void Initialize(){ 
		// GameObject.Find returns only active objects, so this must run while "DialogShadow" is
		// still active. It needs a child named "Panel".
		shad = GameObject.Find ("DialogShadow");
		Transform panel = shad.transform.FindChild ("Panel");
		RectTransform rt = panel.GetComponent <RectTransform> ();
		// Screen coordinates of the centre; e.g. 1920x1080 gives (960, 540). Odd sizes lose half a
		// pixel to integer division.
		rt.position = new Vector3 ((Screen.width/2), (Screen.height/2), 0);
		rt.sizeDelta = new Vector2 (Screen.width, Screen.height);
		shad.SetActive (false);
	}

	public static void RegisterDialog(Dialog dialog) 
	{ 
		
		if (dialogs == null) {
			dialogs = new Dictionary<string, Dialog> ();
		}
		
		string tempID = dialog.dialogName;  // key from Dialog inspector
		if(dialogs.ContainsKey(tempID)){
		}else{
			dialogs.Add( tempID, dialog ); 
		}
		
		
	} // end RegisterDialog func
	

	
	// unregister the dialog
	public static void UnloadDialog(Dialog dialog)
	{
		string tempID = dialog.dialogName;  // key from Dialog inspector
		if(dialogs.ContainsKey(tempID)){
			dialogs.Remove( tempID );
		}
	} // end UnloadDialog func

	
	
	// shows the dialog on top and the "shadow" that blocks any clicks/touches on the screen
	public static void ShowDialog( Dialog dialog )
	{
		if (showList.Contains (dialog)) {
		} else {
			
			// Only the newest dialog stays active; the ones beneath are switched off, not closed.
			foreach(Dialog d in showList){
				d.gameObject.SetActive(false);
			}
			showList.Add(dialog);
		}

		showList [showList.Count - 1].gameObject.SetActive (true);
		showList [showList.Count - 1].Show();

		if ( !shad.activeSelf ) 
			shad.SetActive(true);
		
	} // end ShowDialog function
	
	
	/// <summary>
	/// An unknown name is logged and nothing is shown.
	/// </summary>
	public static void ShowDialog( string dialogName )
	{
		if (dialogs.ContainsKey (dialogName)) {
			ShowDialog (dialogs [dialogName]);
		} else {
			WDebug.LogError ("Dialog " + dialogName + " non registered!");
		}
	} // end ShowDialog function

	
	public static bool isReadyShowed(){
		return Welcome.Instance.destroy;
	}


	/// <summary>
	/// Removing any entry, not only the top one, calls Show on whatever is then on top. The shade
	/// goes off only when the list empties.
	/// </summary>
	public static void HideDialog( Dialog dialog )
	{

		if (showList.Count <= 0) return;
		if (showList.IndexOf (dialog) < 0) {
			return;
		}

			
		dialog.OnHide ();
		dialog.gameObject.SetActive (false);

		showList.Remove (dialog);

		if (showList.Count > 0) {
			showList[showList.Count - 1].gameObject.SetActive (true);
			showList[showList.Count - 1].Show ();
		} else {
			shad.SetActive (false);
		}

	} 
	
	public static void HideDialog( string dialogName )
	{
		if (dialogs.ContainsKey (dialogName)) {
			HideDialog (dialogs [dialogName]);

		}
	} 

	/// <summary>
	/// Empties from the bottom, so each remaining top dialog gets Show again before its own turn to
	/// be hidden.
	/// </summary>
	public static void HideAll() {
		while (showList.Count > 0) {
			showList[0].OnHide ();
			showList[0].gameObject.SetActive(false);
			
			showList.Remove (showList[0]);

			if (showList.Count > 0) {
				showList[showList.Count - 1].gameObject.SetActive (true);
				showList[showList.Count - 1].Show ();
			} else {
				shad.SetActive (false);
			}

		}
	} 

	/// <summary>
	/// Does not call OnHide and never switches the shade off, even when the list becomes empty.
	/// </summary>
	public static void HideCurrentDialog()
	{
		if (showList.Count <= 0) return;
		showList[showList.Count - 1].gameObject.SetActive(false);
		showList.RemoveRange (showList.Count - 1, 1);
		
		if (showList.Count > 0) {
			showList[showList.Count - 1].gameObject.SetActive (true);
			showList[showList.Count - 1].Show ();
		} 
	} 


	/// <summary>
	/// Closing goes through the top dialog's own ClickClose; an empty list does nothing.
	/// </summary>
	public static void ClickCloseDialog() {
		if (showList.Count <= 0) return;
		showList[showList.Count - 1].ClickClose();
	} 

} // End class
