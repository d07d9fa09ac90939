/*
 * Makes sure the main expansion OBB file is present on Android, then raises ObbLoadedEvent once it
 * can be used. OnGUI runs several times per frame, so alreadyLogged, m_bStartedDowlnloading and
 * downloadStarted each limit their branch to one run. If GooglePlayDownloader already reports a
 * main OBB path, the event fires at once. Otherwise FetchOBB is started and the LoadLevel
 * coroutine polls until the path appears, loads the file through WWW, and fires the event only if
 * that load had no error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DownloadObb : MonoBehaviour
{
	private string expPath;
	private string logtxt;
	private bool alreadyLogged = false;
	private bool downloadStarted = false;
	/// <summary>
	/// Set when FetchOBB has been called; it also makes Escape quit the app in Update.
	/// </summary>
	private bool m_bStartedDowlnloading = false;
	
	public GUISkin mySkin;
	
	public static event System.Action ObbLoadedEvent;
	
	void Update()
	{
		if(m_bStartedDowlnloading && Input.GetKey(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
	
	void OnGUI()
	{
		GUI.skin = mySkin;
		
		if (!GooglePlayDownloader.RunningOnAndroid ())
		{
			GUI.Label (new Rect(10, 10, Screen.width-10, 20), "Use GooglePlayDownloader only on Android device!");
			return;
		}

		// Expansion folder path
		expPath = GooglePlayDownloader.GetExpansionFilePath ();

		// With no folder path, this label shows on every GUI pass and no download is tried.
		if (expPath == null)
		{
			GUI.Label (new Rect(10, 10, Screen.width-10, 20), "External storage is not available!");
		}
		else
		{
			// OBB file names
			string mainPath = GooglePlayDownloader.GetMainOBBPath (expPath);
			string patchPath = GooglePlayDownloader.GetPatchOBBPath (expPath);

			// Log results only once
			if (!alreadyLogged)
			{
				alreadyLogged = true;

				if( mainPath != null)
				{
					StartCoroutine(LoadLevel(true));		
				}
			}
			
			// Runs in the first pass when no main OBB was found; the flag keeps FetchOBB from
			// being called a second time.
			if (mainPath == null && !m_bStartedDowlnloading)
			{
				m_bStartedDowlnloading = true;

				print("Start Downloading !!!!!!!!!!");

				GooglePlayDownloader.FetchOBB ();

				StartCoroutine (LoadLevel (false));
			}
		}
	}
	
	protected IEnumerator LoadLevel(bool bFileExist) 
	{
		if(bFileExist == true)
		{
			if(ObbLoadedEvent != null)
				ObbLoadedEvent();
		}
		else
		{
			print("Expansion file not found.");
			
			string mainPath = string.Empty;
			
			do 
			{
				// Polls every 0.5 seconds with no timeout, so the coroutine keeps waiting as long
				// as the path stays null.
				yield return new WaitForSeconds(0.5f);

				mainPath = GooglePlayDownloader.GetMainOBBPath (expPath);

				print("waiting mainPath " + mainPath);

			}
			while (mainPath == null); //Wait for the file to be downloaded

			if(!downloadStarted)
			{
				downloadStarted = true;
				
				string uri = "file://" + mainPath;
				print ("downloading " + uri);
				// Version 0 is passed to the cache call; the event fires only after the request
				// finishes without an error.
				WWW www = WWW.LoadFromCacheOrDownload (uri, 0);

				yield return www;

				if (www.error != null)
				{
					print ("wwww error " + www.error);
				}
				else
				{
				 	if(ObbLoadedEvent != null)
						ObbLoadedEvent();
				}	
			}	
		}	
	}
}
