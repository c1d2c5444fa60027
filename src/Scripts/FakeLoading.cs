/*
 * Keeps a loading popup alive across scene loads. Once SetShowFakeLoading has set the flag, every
 * application pause shows the popup, and it hides again after fakeLoadingRemovalTimer seconds. The
 * popup is this object's first child, and its first two children are moved back in front of the
 * main camera after each scene load. Each show and hide is reported to the CMS singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps a loading popup alive between scenes and shows it briefly when the application is paused
/// </summary>
public class FakeLoading : MonoBehaviour
{
    private static FakeLoading instance;

    public static bool showFakeLoading;

    //how long the popup stays visible, in seconds
    public static int fakeLoadingRemovalTimer = 8;

    public static FakeLoading Instance
    {
        get
        {
            if (instance == null)
            {
                // The instance is looked up in the scene on first access and stays null if no
                // FakeLoading exists.
                instance = FindObjectOfType(typeof(FakeLoading)) as FakeLoading;
            }
            return instance;
        }
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelLoaded;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelLoaded;
    }

    void OnLevelLoaded(Scene scene, LoadSceneMode mode)
    {
        // Only the first grandchild's z is checked, but both grandchildren are moved to x=0, y=0
        // and one unit in front of the camera, so with the camera at z=-10 they land at z=-9.
        Vector3 popupPosition = transform.GetChild(0).GetChild(0).position;

        //keep the popup right in front of the current main camera
        if (popupPosition.z != Camera.main.transform.position.z + 1f)
        {
            Transform firstChild = transform.GetChild(0).GetChild(0);
            Vector3 newPosition = new Vector3(0f, 0f, Camera.main.transform.position.z + 1f);
            transform.GetChild(0).GetChild(1).position = newPosition;
            firstChild.position = newPosition;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void DisableFakeLoadingPopup()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        ZenvirixCMS.Instance.CMSLoadingHidden();
    }

    void OnApplicationPause(bool status)
    {
        if (status && showFakeLoading)
        {
            // Cancelling first leaves only one pending hide, so a second pause restarts the timer
            // instead of stacking hides.
            CancelInvoke("DisableFakeLoadingPopup");
            transform.GetChild(0).gameObject.SetActive(true);
            Invoke("DisableFakeLoadingPopup", fakeLoadingRemovalTimer);
            ZenvirixCMS.Instance.CMSLoadingStarted();
        }
    }

    public void SetShowFakeLoading()
    {
        if (!showFakeLoading)
        {
            showFakeLoading = true;
        }

        // If the popup is showing when the flag is set, it is hidden at once and its scheduled
        // hide is dropped.
        if (transform.GetChild(0).gameObject.activeSelf)
        {
            CancelInvoke("DisableFakeLoadingPopup");
            DisableFakeLoadingPopup();
        }
    }
}
