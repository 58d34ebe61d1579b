/*
 * Spins this model about its Y axis during pointer drags. It registers with InputHandler on Start
 * and unregisters on destroy.
 */
using UnityEngine;

public class ModelDragRotate : MonoBehaviour {

    public float speed = 30;
	// Use this for initialization
	void Start () 
    {
        InputHandler.Instance.RegisterDragEvent(OnModelDrag, true);
	}

    private void OnDestroy()
    {
        InputHandler.Instance.RemovetDragEvent(OnModelDrag, true);
    }

    void OnModelDrag(GameObject go, Vector2 delta)
    {
        if (gameObject.activeInHierarchy)
        {
            // Physical rotate
            transform.localRotation = Quaternion.Euler(0f, -0.5f * Input.GetAxis("Mouse X") * speed, 0f) * transform.localRotation;
        }
    }
	// Update is called once per frame
	void Update () {
	
	}
}
