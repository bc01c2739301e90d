/*
 * Creates one button per configured colour, tints each button with its colour, and makes a click
 * set the main camera's background to that colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundColors : MonoBehaviour
{
    [SerializeField]
    private Color[] colors;

    [SerializeField]
    private Button btnPrefab;

    [SerializeField]
    private RectTransform container;

    private void Start()
    {
        foreach (var color in colors)
        {
            var btn = Instantiate(btnPrefab);
            btn.transform.SetParent(container, false);
            btn.GetComponent<Image>().color = color;
            // The colour is copied into a local so that each listener keeps its own colour.
            var c = color;
            btn.onClick.AddListener(() => ChangeColor(c));
        }
    }

    private void ChangeColor(Color c)
    {
        Camera.main.backgroundColor = c;
    }
}
