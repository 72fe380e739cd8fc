/*
 * Colours a splash sprite from the UI colour setting: "Green" and "Pink" each pick a material, and
 * any other value keeps the current one. Runs on Start and on each frame GameLogic shows the hover
 * marker.
 */
using UnityEngine;

public class Highlight_SplashColor : MonoBehaviour
{
    [SerializeField] private Material pinkMat;
    [SerializeField] private Material greenMat;

    void Start()
    {
        UpdateMats();
    }

    public void UpdateMats()
    {
        if (UI_Controller.Instance.GetUIColor() ==  "Green")
        {
            gameObject.GetComponent<SpriteRenderer>().material = greenMat;
        }
        else if (UI_Controller.Instance.GetUIColor() == "Pink")
        {
            gameObject.GetComponent<SpriteRenderer>().material = pinkMat;
        }
    }
}
