using UnityEngine;

public class DebugWindow : MonoBehaviour
{

	public GameObject DebugWindowRoot;

	void Awake()
	{
		// Hidden in Awake, so the window starts closed even if left active in the scene.
		DebugWindowRoot.SetActive( false );
	}

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

	public void openDebug()
    {
		DebugWindowRoot.SetActive( true );	
	}

	public bool isOpen()
	{
		// activeSelf ignores parents, so this reports the window's own flag.
		return DebugWindowRoot.activeSelf;	
	}

	public void closeDebug()
    {
		DebugWindowRoot.SetActive( false );	
	}
}
