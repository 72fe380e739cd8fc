/*
 * Animates a selection marker: godRay rises from local y -10 to 0 at speed units per second, and
 * after Remove it sinks back and the object destroys itself. With speed 2, each way takes five
 * seconds.
 */
using UnityEngine;

public class BoardPieceSelection : MonoBehaviour
{
    [SerializeField] private Transform godRay;
    public float speed = 2;

    private bool show = true;

    public void Remove()
    {
        show = false;
    }

    void Start()
    {
        godRay.transform.localPosition = new Vector3(0, -10, 0);
    }

    void Update()
    {
        godRay.transform.localPosition = new Vector3(0, Mathf.Clamp(godRay.transform.localPosition.y + Time.deltaTime * speed * (show ? 1 : -1), -10, 0), 0);

        // The clamp in Update lets y reach exactly -10, so this equality test can succeed.
        if(show == false && godRay.transform.localPosition.y == -10)
        {
            Destroy(gameObject);
        }
    }
}
