using UnityEngine;

/// <summary>
/// A named part of the UI that UIResolutionHandler hands out, e.g. "SaveGamesPanel".
/// </summary>
[System.Serializable]
public class UIReference
{
    public string name;
    public GameObject gameObject;

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
