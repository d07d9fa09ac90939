/*
 * Keeps the first instance of each component type T in a static field; later instances destroy
 * their own GameObject.
 */
using UnityEngine;

// T - typ singletona, musi byc klasa
public class TSingleton< T > : MonoBehaviour where T : class
{
	#region Variables
    protected static T ms_Singleton;
	#endregion
	
	#region Properties
    public static T singleton 
	{
        get {
            return ms_Singleton;
        }
    }
	#endregion
	
	#region Methods
    protected virtual void Awake () 
	{
        if (ms_Singleton == null)  
		{
            ms_Singleton = this as T;
        }  
		else
		{
			print("Istnieje juz singleton typu " + ms_Singleton.GetType().Name);
			Destroy(gameObject);
		}
    }
	
	protected virtual void OnDestroy () 
	{
		// Only the registered instance clears the field, so a destroyed duplicate leaves it set.
		if (ms_Singleton == this)
		{
			ms_Singleton = null;
		}
	}
	#endregion
}
