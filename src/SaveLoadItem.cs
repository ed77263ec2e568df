using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One map in the save/load menu's list: shows its name, and a click puts the name into the menu.
/// </summary>
[RequireComponent(typeof(Button))]
public class SaveLoadItem : MonoBehaviour
{
    private string mapName;

    public SaveLoadMenu Menu { get; set; }

    public string MapName
    {
        get { return mapName; }
        set
        {
            mapName = value;
            GetComponentInChildren<Text>().text = value;
        }
    }

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(Select);
    }

    public void Select()
    {
        Menu.SelectItem(mapName);
    }
}
