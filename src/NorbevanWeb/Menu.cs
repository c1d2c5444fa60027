/*
 * Opens and closes a UI panel through the Animator's "IsOpen" bool, which needs Awake to have
 * cached the Animator, and lets it hide itself or another object by name.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
    private Animator _animtor;

    public bool IsOpen
    {
        get { return _animtor.GetBool("IsOpen"); }
        set { _animtor.SetBool("IsOpen", value); }
    }

    public void Awake()
    {
        _animtor = GetComponent<Animator>();
        var rectTransform = GetComponent<RectTransform>();
        // Zero offsets put the panel's edges right on its anchors.
        rectTransform.offsetMin = new Vector2(0, 0);
        rectTransform.offsetMax = new Vector2(0, 0);
    }

    public void ResetObject()
    {
        gameObject.SetActive(false);
    }

    public void DisableObject(string gameObjectName)
    {
        // Find returns only active objects, so an inactive one comes back null and is skipped.
        GameObject returnObject = GameObject.Find(gameObjectName);

        if (returnObject != null)
        {
            if (returnObject.activeSelf)
            {
                returnObject.SetActive(false);
            }
        }
    }
}
