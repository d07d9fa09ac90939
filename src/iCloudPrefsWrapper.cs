/*
 * Static key-value store for ints, floats and strings that picks a back end by the CloudEnabled
 * flag. When the flag is off, each call goes straight to PlayerPrefs. When it is on, values live
 * as strings in AndroidCloudSlot dictionaries, each with a size estimate capped at MAX_SLOT_SIZE,
 * and persist only when Save writes every slot as JSON to PlayerPrefs and, if signed in, to a
 * Google Play Games snapshot. The static constructor restores slots from PlayerPrefs and
 * subscribes to GPGManager events; sign-in loads the snapshot into slot 0, falling back to cloud
 * data key 0.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;


public class iCloudPrefsWrapper
{	
	/// <summary>
	/// Cap on a slot's estimated encoded size, checked against DataLength plus the size of each new
	/// entry.
	/// </summary>
	private const int MAX_SLOT_SIZE = 131072;
	private const int NUM_SLOTS = 1;
	
	/// <summary>
	/// Starting size of an empty slot, and the threshold at or below which stored or downloaded
	/// data counts as empty.
	/// </summary>
	private const int NUM_JSON_DATA = 22;
	
	
	static bool							m_biCloudEnabled = false;
	
	static bool							m_biCloudAvailable 	= false;
	
	static bool							m_bIsLogged 		= false;
	
	static AndroidCloudSlot[]			m_vSlots;
	
	static iCloudPrefsWrapper()
	{
		m_vSlots = new AndroidCloudSlot[NUM_SLOTS];

		for(int nSlot = 0; nSlot < m_vSlots.Length; ++nSlot)
		{
			m_vSlots[nSlot] = new AndroidCloudSlot( nSlot );
		}
		
		// Restores the flag persisted by the CloudEnabled setter; 1 means on and anything else
		// means off.
		m_biCloudEnabled = PlayerPrefs.GetInt("iCloudEnabled", 0) == 1;
		
		GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
		GPGManager.userSignedOutEvent += userSignedOutEvent;
		GPGManager.loadSnapshotSucceededEvent += loadSnapshotSucceededEvent;
		GPGManager.loadSnapshotFailedEvent += loadSnapshotFailedEvent;
		
		
		GPGManager.saveSnapshotSucceededEvent += saveSnapshotSucceededEvent;
		GPGManager.saveSnapshotFailedEvent += saveSnapshotFailedEvent;
		
		GPGManager.loadCloudDataForKeyFailedEvent += EvLoadCloudDataForKeyFailedEvent;
		GPGManager.loadCloudDataForKeySucceededEvent += EvLoadCloudDataForKeySucceededEvent;

        // Overflow from any slot lands in EvNotEnoughSpaceForData for a retry.
        AndroidCloudSlot.EventNotEnoughSpaceForData += EvNotEnoughSpaceForData;
    }
	
	
	
	public static bool CloudEnabled
	{
		get
		{
			return m_biCloudEnabled;
		}
		set
		{
			m_biCloudEnabled = value;
			if(value)
			{
				PlayerPrefs.SetInt("iCloudEnabled", 1);
				// Enabling while signed in fetches the snapshot at once; otherwise
				// authenticationSucceededEvent does it after sign-in. Exceptions are swallowed,
				// which leaves the local slots unchanged.
				if(m_bIsLogged)
				{
					try {
						PlayGameServices.loadSnapshot("CanKnockdown3Save");
					} catch (Exception ) {

					}
				}
			}
			else
			{
				PlayerPrefs.SetInt("iCloudEnabled", 0);
			}
		}
	}
	
	public static bool iCloudAvailable
	{
		get
		{
			return true;
		}
	}
	
	public static bool synchronize()
	{
		// Returns true either way; only the PlayerPrefs branch flushes, and cloud data waits for
		// Save.
		if( CloudEnabled && iCloudAvailable )
			return true;

		PlayerPrefs.Save();
		return true;
	}
	
	
	public static void ToString()
	{
		for(int nSlot = 0; nSlot < m_vSlots.Length; ++nSlot)
		{
			m_vSlots[nSlot].ToString();
		}
	}
	
	
	public static bool hasKey( string strKey )
	{
		if( CloudEnabled && iCloudAvailable )
		{
			for(int nSlot = 0; nSlot < NUM_SLOTS; ++nSlot)
			{
				if( m_vSlots[nSlot].HasKey( strKey ) )
					return true;
			}
			
			return false;
		}

		return PlayerPrefs.HasKey(strKey)	;
	}
	
	public static bool hasKey( string strKey, int nSlot )
	{
		if( CloudEnabled && iCloudAvailable )
		{
			// nSlot indexes m_vSlots directly, so any value outside 0..NUM_SLOTS-1 throws; in
			// PlayerPrefs mode the slot is ignored.
			if( m_vSlots[nSlot].HasKey( strKey ) )
				return true;
			
			return false;
		}

		return PlayerPrefs.HasKey(strKey)	;
	}
	
	
	public static void removeObjectForKey( string strKey )
	{
		if( CloudEnabled && iCloudAvailable )
		{
			for(int nSlot = 0; nSlot < m_vSlots.Length; ++nSlot)
			{
				if( m_vSlots[nSlot].HasKey( strKey ) )
				{
					m_vSlots[nSlot].RemoveKey( strKey );
					// Stops at the first slot that holds the key; because AddData removes a key
					// before every add, keys stay unique across slots.
					break;
				}
			}
		}
			
		else
		{
			PlayerPrefs.DeleteKey( strKey );
		}
	}
	
	static int GetDataSize(string strKey, string strData)
	{
		// Worked example: key "lvl" and data "12" with no special characters give 7 + 3 + 2 + 4 =
		// 16.
		int nSize = 7 + strKey.Length + strData.Length + 4;
		return StringExtraSize(strKey) + StringExtraSize(strData) + nSize;
	}
	
	static int StringExtraSize( string strString )
	{
		int nExtraSpace = 0;
		int nCharCode = 0;
		for(int nChar = 0; nChar < strString.Length; ++nChar)
		{
			nCharCode = (int)strString[nChar];
			
			// Characters with codes 0–7, 11, 14–31 or 127 and above add 6; 8–10 and 12–13 add 2; a
			// quote or backslash adds 3. For example, the string a"b costs 3 extra.
			if( nCharCode <= 7 || nCharCode == 11 || (nCharCode >= 14 && nCharCode <= 31) || nCharCode >= 127 )
				nExtraSpace += 6;
			
			else if( (nCharCode >= 8 && nCharCode <= 10) || (nCharCode >= 12 && nCharCode <= 13) || nCharCode == 134 )
				nExtraSpace += 2;
			
			else if( nCharCode == 34 || nCharCode == 92 )
				nExtraSpace += 3;
				
				
		}

		return nExtraSpace;
	}
	
	static int GetDataSize(string strData)
	{
		// Value-only size with no key and no constant, which SetString uses to charge the
		// difference between the old and new values.
		return StringExtraSize(strData) + strData.Length;
	}
	
	
	public static void AddData(string strKey, string strData)
	{
		// Removing first frees the old entry's size and keeps Dictionary.Add from meeting a
		// duplicate key; if no slot then has room, the key is left absent.
		removeObjectForKey(strKey);
		bool bDataSaved = false;
		int nDataSize = GetDataSize(strKey, strData );
		
		for(int nSlot = 0; nSlot < m_vSlots.Length; ++nSlot)
		{
			// The first slot with room wins; with NUM_SLOTS at 1, that is slot 0 or none.
			if( m_vSlots[nSlot].DataLength + nDataSize <= MAX_SLOT_SIZE )
			{
				m_vSlots[nSlot].AddString(strKey, strData, nDataSize);
				bDataSaved = true;
				break;
			}
		}
		
		if( !bDataSaved )
		{
		}
	}
	
	public static void setInt( string strKey, int nVal )
	{
		
		if( CloudEnabled && iCloudAvailable )
		{
			AddData(strKey, nVal.ToString());
		}
			
		else
		{
			PlayerPrefs.SetInt(strKey, nVal);
		}
	}
	
	public static int getInt( string strKey )
	{
		if( CloudEnabled && iCloudAvailable )
		{
			for(int nSlot = 0; nSlot < m_vSlots.Length; ++nSlot)
			{
				if( m_vSlots[nSlot].HasKey( strKey ) )
				{
					return m_vSlots[nSlot].GetInt( strKey );
				}
			}
			// A missing key gives 0, matching PlayerPrefs.GetInt's default.
			return 0;
		}
		return PlayerPrefs.GetInt(strKey);
	}
	
	public static void setFloat( string strKey, float fVal )
	{
		if( CloudEnabled && iCloudAvailable )
		{
			// Invariant culture, so getFloat's invariant parse reads the value back whatever the
			// device locale.
			AddData(strKey, fVal.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
			
		else
		{
			PlayerPrefs.SetFloat(strKey, fVal);
		}
	}
	
	public static float getFloat( string strKey )
	{
		if( CloudEnabled && iCloudAvailable )
		{
			for(int nSlot = 0; nSlot < m_vSlots.Length; ++nSlot)
			{
				if( m_vSlots[nSlot].HasKey( strKey ) )
				{
					return m_vSlots[nSlot].GetFloat( strKey );
				}
			}
			
			return 0;
		}
		return PlayerPrefs.GetFloat(strKey)	;
	}
	
	public static void setString( string strKey, string strVal)
	{
		if( CloudEnabled && iCloudAvailable )
		{
			AddData(strKey, strVal);
		}
		
		else
		{
			PlayerPrefs.SetString(strKey, strVal);
		}
	}
	
	public static string getString( string strKey )
	{
		if( CloudEnabled && iCloudAvailable )
		{
			for(int nSlot = 0; nSlot < m_vSlots.Length; ++nSlot)
			{
				if( m_vSlots[nSlot].HasKey( strKey ) )
				{
					return m_vSlots[nSlot].GetString( strKey );
				}
			}
			
			return string.Empty;
		}

		return PlayerPrefs.GetString(strKey)	;
	}
	
	/// <summary>
	/// Mirrors to PlayerPrefs whenever cloud is enabled, and uploads too when signed in; otherwise it
	/// does nothing.
	/// </summary>
	public static void Save()
	{
		for(int nSlot = 0; nSlot < m_vSlots.Length; ++nSlot)
		{
			m_vSlots[nSlot].Save();
		}
	}
	
	public static void DeleteAll()
	{
		for(int nSlot = 0; nSlot < m_vSlots.Length; ++nSlot)
		{
			// Clears memory only; the persisted copies change once Save writes the empty slots.
			m_vSlots[nSlot].DeleteAll();
		}
	}
	

	static void LoadCloudData()
	{
		try {
			// Requests cloud data key 0, whose success handler fills slot 0; exceptions are
			// swallowed.
			PlayGameServices.loadCloudDataForKey( 0, true );
		} catch (Exception ) {
			
		}
	}
	
	public static void Init()
	{
		
	}
	
	
	static void EvLoadCloudDataForKeySucceededEvent(int nKey, string strData)
	{
		// nKey picks the slot; keys past the slot count and empty data are ignored.
		if( nKey < m_vSlots.Length && strData.Length > 0 )
		{
			m_vSlots[nKey].SetData(strData);
		}
		
		m_biCloudAvailable = true;
	}
	
	static void EvLoadCloudDataForKeyFailedEvent(string strError)
	{

	}
	
	
	
	static void authenticationSucceededEvent( string strMessage )
	{
		m_bIsLogged = true;
		if( CloudEnabled )
		{
			try {
				PlayGameServices.loadSnapshot("CanKnockdown3Save");
			} catch (Exception ) {
				
			}
		}
	}
	
	static void userSignedOutEvent()
	{
		m_bIsLogged = false;
	}
	
	

	static void loadSnapshotSucceededEvent( GPGSnapshot snapshot )
	{
		// A snapshot of NUM_JSON_DATA bytes or fewer counts as empty and triggers the cloud-data
		// fallback instead.
		if( snapshot.hasDataAvailable && snapshot.snapshotData.Length > NUM_JSON_DATA )
		{
			string strData = Util.GetString( snapshot.snapshotData );
			
			// Merged into slot 0 through SetData rather than replaced, so keys missing from the
			// snapshot stay.
			m_vSlots[0].SetData(strData);
		}
		
		else
		{
			LoadCloudData();
		}
	}
	
	
	


	
	static void loadSnapshotFailedEvent( string strError )
	{
		LoadCloudData();
	}
	
	static void saveSnapshotSucceededEvent()
	{
	
	}
	
	static void saveSnapshotFailedEvent( string strError )
	{
	
	}
	
	static void EvNotEnoughSpaceForData( string strKey, string strData, int nDataSize, int nSlot  )
	{
		bool bDataSaved = false;
		
		// nSlot, the overflowing slot, is not consulted; every slot is checked again in order.
		// Room is checked before AddString, so AddString cannot raise the event again and nothing
		// recurses; if no slot fits, the value is dropped.
		for(int nSlotInner = 0; nSlotInner < m_vSlots.Length; ++nSlotInner)
		{
			if( m_vSlots[nSlotInner].DataLength + nDataSize <= MAX_SLOT_SIZE )
			{
				m_vSlots[nSlotInner].AddString(strKey, strData, nDataSize);
				bDataSaved = true;
				break;
			}
		}
		
		if( !bDataSaved )
		{
		}
	}
	
	
	
	[System.Diagnostics.Conditional("ENABLE_LOGS")]
    static void Log(string msg) 
	{
        Debug.Log("<iCloudPrefsWrapper>: " + msg);
    }
	
	
	public class AndroidCloudSlot
	{

		int							m_nKey;
		/// <summary>
		/// Running size estimate of the slot's JSON: NUM_JSON_DATA plus each entry's GetDataSize.
		/// </summary>
		int							m_nDataLength = NUM_JSON_DATA;
		
		Dictionary<string,object> 	m_vData;
		
	
		
		public AndroidCloudSlot( int nKey )
		{
			m_nKey = nKey;
			m_nDataLength = PlayerPrefs.GetInt("AndroidCloudLength" + m_nKey, NUM_JSON_DATA);
			
			// Decodes only when the saved length exceeds the empty size; a skipped or
			// non-dictionary decode ends with an empty dictionary.
			if( m_nDataLength > NUM_JSON_DATA )
			{
				m_vData = Prime31.Json.decode( PlayerPrefs.GetString("AndroidCloud" + m_nKey) ) as Dictionary<string,object>;				
			}
			
			if( m_vData == null )
			{
				m_vData = new Dictionary<string, object>();			
			}
		}
		
		public static event Action<ArrayList> keyValueStoreDidChangeEvent;
		
		
		/// <summary>
		/// Arguments: key, value, its full GetDataSize, and this slot's index.
		/// </summary>
		public static event Action<string, string, int, int> EventNotEnoughSpaceForData;
		
		public int Key
		{
			get {  return m_nKey; }
		}
		
		public int DataLength
		{
			get {  return m_nDataLength; }
		}
	
	
		public bool HasKey( string strKey )
		{
			return m_vData.ContainsKey( strKey );
		}
		
		public void ToString()
		{
			foreach(KeyValuePair<string, object> kvp in m_vData)
			{
			}
		}
		
		
		public void Save()
		{
			if( m_biCloudEnabled && m_vData != null )
			{
				string strData = Prime31.Json.encode (m_vData);
				
				// The upload uses the same snapshot name that loadSnapshot reads and resolves
				// conflicts by most recent modification; PlayerPrefs is written here but not
				// flushed.
				if( m_bIsLogged )
					PlayGameServices.saveSnapshot("CanKnockdown3Save", true, Util.GetBytes(strData), "CK3 Save Data", GPGSnapshotConflictPolicy.MostRecentlyModified);
				
				PlayerPrefs.SetString("AndroidCloud" + m_nKey, strData);
				PlayerPrefs.SetInt("AndroidCloudLength" + m_nKey, m_nDataLength);
			}
		}
		
		public void DeleteAll()
		{
			m_nDataLength = NUM_JSON_DATA;
			m_vData = new Dictionary<string, object>();
		}
		
		
		public void SetData( string strData )
		{
			Dictionary<string,object> vData = Prime31.Json.decode( strData ) as Dictionary<string,object>;
			if ( vData != null )
			{
				if ( keyValueStoreDidChangeEvent != null )
				{
					ArrayList list = new ArrayList();

					foreach(KeyValuePair<string, object> entry in vData)
					{
						// Non-string values become null, and GetDataSize on null throws inside
						// AddString or SetString, where it is caught and logged.
						string strValue = entry.Value as string;
						
						
						
						
						// New keys are added and reported; existing keys are rewritten and
						// reported only when the value differs.
						if( !m_vData.ContainsKey(entry.Key) )
						{
							AddString(entry.Key, strValue);
							list.Add(entry.Key);
						}
						
						else if ( !object.Equals(m_vData[entry.Key], entry.Value) )
						{
							list.Add(entry.Key);
							SetString(entry.Key, strValue);
						}
					}

					if( list.Count > 0 )
						keyValueStoreDidChangeEvent( list );
				}
				
				else
				{
					foreach(KeyValuePair<string, object> entry in vData)
					{
						string strValue = entry.Value as string;
						
						// Without listeners, every incoming entry is written, changed or not.
						if( !m_vData.ContainsKey(entry.Key) )
						{
							AddString(entry.Key, strValue);
						}
						else
						{
							SetString(entry.Key, strValue);
						}
					}
				}
			}
		}
		
		public void RemoveKey( string strKey )
		{
			try {
				// The size is subtracted before removal; a missing key throws here, so neither
				// step runs and the error is logged.
				m_nDataLength = m_nDataLength - GetDataSize( strKey, m_vData[strKey] as string );
				m_vData.Remove ( strKey );
			} catch (Exception ex) {
				Debug.LogError("RemoveKey Error " + ex.Message + " dla klucza: " + strKey + " w slocie " + m_nKey);
			}
		}
		
		
		public void SetInt( string strKey, int nVal )
		{
			SetString( strKey, nVal.ToString() );
		}
		
		public void AddInt( string strKey, int nVal )
		{
			AddString( strKey, nVal.ToString() );
		}
		
		public int GetInt( string strKey )
		{
			try {
				// Convert.ToInt32 returns 0 for a null value; a missing key or non-numeric text is
				// caught, logged and gives 0.
				return Convert.ToInt32 ( m_vData[strKey] as string );
			} catch (Exception ex) {
				Debug.LogError("GetInt Error " + ex.Message + " dla klucza: " + strKey + " w slocie " + m_nKey);
				return 0;
			}
		}
		
		
		public void SetFloat( string strKey, float fVal )
		{
			SetString( strKey, fVal.ToString(System.Globalization.CultureInfo.InvariantCulture) );
		}
		
		public void AddFloat( string strKey, float fVal )
		{
			AddString( strKey, fVal.ToString(System.Globalization.CultureInfo.InvariantCulture) );
		}
		
		public float GetFloat( string strKey )
		{
			try {
				return Convert.ToSingle ( m_vData[strKey] as string, System.Globalization.CultureInfo.InvariantCulture );
			} catch (Exception ex) {
				Debug.LogError("GetFloat Error " + ex.Message + " dla klucza: " + strKey + " w slocie " + m_nKey);
				
				return 0;
			}
		}
		
		/// <summary>
		/// Charges only the difference between new and old value size. If it does not fit, the key
		/// is removed and the oversize event carries the size of key and value, as a new entry.
		/// </summary>
		public void SetString( string strKey, string strVal)
		{
			try {
				int nDataSize = GetDataSize(strVal);
				
				// Throws for a key not yet in the slot and logs it, so only existing keys can be
				// set. Example: changing "10" to "100" charges 3 − 2 = 1.
				int nDataStringSize = nDataSize - GetDataSize(m_vData[strKey] as string);
				if( m_nDataLength + nDataStringSize <= MAX_SLOT_SIZE )
				{					
					m_nDataLength += nDataStringSize;
					m_vData[strKey] = strVal;
				}
				
				else
				{
					// Removal frees the old value's size before the event retries with the full
					// key-plus-value size.
					RemoveKey( strKey );
					
					if( EventNotEnoughSpaceForData != null )
						EventNotEnoughSpaceForData( strKey, strVal, GetDataSize( strKey, strVal ), m_nKey );
				}
			} catch (Exception ex) {
				Debug.LogError("SetString Error " + ex.Message + " dla klucza: " + strKey + " w slocie " + m_nKey);
			}
		}
		
		public void AddString( string strKey, string strVal )
		{
			try {
				int nDataSize = GetDataSize(strKey, strVal);
				
				// Same fit rule as SetString, but charged for key, value and constant; overflow is
				// reported, not stored.
				if( m_nDataLength + nDataSize <= MAX_SLOT_SIZE )
				{
					m_nDataLength += nDataSize;
					m_vData.Add(strKey, strVal);
				}
					
				else
				{
					if( EventNotEnoughSpaceForData != null )
						EventNotEnoughSpaceForData( strKey, strVal, nDataSize, m_nKey );
				}
			} catch (Exception ex) {
				Debug.LogError("AddFloat Error " + ex.Message + " dla klucza: " + strKey + " w slocie " + m_nKey);
			}
		}
		
		
		public void AddString( string strKey, string strVal, int nDataSize  )
		{
			try {
				// Uses the caller's precomputed size, since AddData and the overflow retry have
				// already computed it.
				if( m_nDataLength + nDataSize <= MAX_SLOT_SIZE )
				{
					m_nDataLength += nDataSize;
					m_vData.Add(strKey, strVal);
				}

				else
				{
					if( EventNotEnoughSpaceForData != null )
						EventNotEnoughSpaceForData( strKey, strVal, nDataSize, m_nKey );
				}
			} catch (Exception ex) {
				Debug.LogError("Add String Error " + ex.Message + " dla klucza: " + strKey + " w slocie " + m_nKey);
			}
		}
		
		
		public string GetString( string strKey  )
		{
			try {
				// A missing key is caught and logged and returns an empty string.
				return m_vData[strKey] as string;
			} catch (Exception ex) {
				Debug.LogError("GetString Error " + ex.Message + " dla klucza: " + strKey + " w slocie " + m_nKey);
				return string.Empty;
			}
		}
	}
}
