using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unlock notice that runs an optional callback on OK, then hides itself.
/// </summary>
public class ItemUnlockedDialog : MonoBehaviour 
{
	public Text noticeText;
	public System.Action okayAction;
	public Image image;
	
	public void  Start()
	{
        Button button = GetComponentInChildren<Button>();
        button.onClick.AddListener(OnOkayPressed);
	}

    public void Show(string notice, Sprite sprite, System.Action okayAction = null)
    {
        noticeText.text = notice;
        image.sprite    = sprite;
        // Each Show replaces any earlier callback.
        this.okayAction  = okayAction;
        gameObject.SetActive(true);
    }


    public void OnOkayPressed()
    {
        // Without the active gameobject check, network timeouts occassionally cause 2x unlock dialogs to appear, stacking on top of one another
        if (!gameObject.activeSelf)
            return;

        // The method calling this NEEDS to be a required part of the unlocking process
        // i.e. NEVER call something like equipRecentlyUnlockedItems here.
        if (okayAction != null) okayAction();

        this.gameObject.SetActive(false);
    }
}
