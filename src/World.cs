/*
 * Gives global access to one World component. The first read of Instance builds a GameObject named
 * "01_World", adds the component, initialises it and keeps it across scene loads.
 */
using UnityEngine;


/// <summary>
/// Script for Singleton
/// </summary>
///         Using
///         - World.Instance.xxxx
public class World : MonoBehaviour {
	private bool m_isInited;
    private static World s_inst;
    public World()
	{
	}
    /// <summary>
    /// Later reads return the cached instance without creating another object.
    /// </summary>
    public static World Instance
    {
        get
        {
            //----------------------------------------------------
            if (s_inst != null)
				return s_inst;
            //----------------------------------------------------
            GameObject obj = new GameObject();
			obj.name ="01_World";
            s_inst = obj.AddComponent<World>();
            s_inst.Init();
            //----------------------------------------------------
            DontDestroyOnLoad(s_inst);
            return s_inst;
        }

    }

	/// <summary>
	/// The m_isInited guard makes repeat calls do nothing.
	/// </summary>
	public  void Init()
	{
		if (m_isInited == true) return;
		
			m_isInited = true;

	}
	
}
