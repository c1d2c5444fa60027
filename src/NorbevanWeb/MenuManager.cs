using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Opens and closes the animated panels (Menu) of a scene. Sits on the scene's root "Canvas".
public class MenuManager : MonoBehaviour
{
	public bool popupOpened;

	public bool useSWRRatio;
	public int screenWidthRatio;	// screen width per 9 units of height: 16 on a 16:9 screen

	// the dialog popup with a title and a message text
	public GameObject popUpDialog;
	public Text popUpDialogTitleText;
	public Text popUpDialogCustomMessageText;

	private GameObject currentMenu;

	private const float closeAnimationTime = 1f;

	void Awake()
	{
		if (useSWRRatio)
		{
			screenWidthRatio = Mathf.RoundToInt(9f * Screen.width / Screen.height);
		}
	}

	public void ShowMenu(GameObject menu)
	{
		if (currentMenu != null && currentMenu != menu)
		{
			Close(currentMenu);
		}

		currentMenu = menu;
		Open(menu);
	}

	public void CloseMenu(GameObject menu)
	{
		if (currentMenu == menu)
		{
			currentMenu = null;
		}

		Close(menu);
	}

	public void ShowPopUpMenu(GameObject popUp)
	{
		Open(popUp);
		popupOpened = true;
	}

	public void ClosePopUpMenu(GameObject popUp)
	{
		Close(popUp);
		popupOpened = false;
	}

	public void ShowPopUpDialogTitleText(string title)
	{
		popUpDialogTitleText.text = title;
		ShowPopUpMenu(popUpDialog);
	}

	public void ShowPopUpDialogCustomMessageText(string message)
	{
		popUpDialogCustomMessageText.text = message;
		ShowPopUpMenu(popUpDialog);
	}

	void Open(GameObject menu)
	{
		menu.SetActive(true);

		Menu animatedMenu = menu.GetComponent<Menu>();
		if (animatedMenu != null)
		{
			animatedMenu.IsOpen = true;
		}
	}

	// an animated panel plays its closing animation and is then switched off; any other panel goes off at once
	void Close(GameObject menu)
	{
		Menu animatedMenu = menu.GetComponent<Menu>();

		if (animatedMenu != null && menu.activeInHierarchy)
		{
			animatedMenu.IsOpen = false;
			StartCoroutine(DeactivateAfterClosing(animatedMenu));
		}
		else
		{
			menu.SetActive(false);
		}
	}

	IEnumerator DeactivateAfterClosing(Menu menu)
	{
		yield return new WaitForSecondsRealtime(closeAnimationTime);

		if (menu != null && menu.gameObject.activeInHierarchy && !menu.IsOpen)
		{
			menu.ResetObject();
		}
	}
}
