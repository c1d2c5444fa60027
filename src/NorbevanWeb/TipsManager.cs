using System.Collections.Generic;
using UnityEngine;

// Loading-screen tips in the selected language (the "tip" lines of LanguageManager's file).
// Sits on the persistent GlobalVariables object, beside LanguageManager.
public class TipsManager : MonoBehaviour
{
	public string GetTip()
	{
		List<string> tips = LanguageManager.Instance.tips;
		return tips[Random.Range(0, tips.Count)];
	}
}
