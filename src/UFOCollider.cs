/*
 * Forwards trigger events from a collider object to its UFO's trigger handler. On Awake it makes
 * the collider a trigger on a gravity-free rigidbody. Update shifts the object by a tiny
 * alternating offset whenever it has not moved since the previous frame.
 */
using UnityEngine;

public class UFOCollider : MonoBehaviour
{
	public UFO m_ufo;
    private Vector3 m_oldpos;
    private Vector3 m_off = new Vector3(0, 0.0000001f,0);
	void Awake ()
	{
		// Without a collider no rigidbody or trigger setup is done, but the Update nudge still
		// runs.
		if (collider == null)
			return;
		if (rigidbody == null)
            gameObject.AddComponent<Rigidbody>();
		rigidbody.useGravity = false;
		collider.isTrigger = true;
		gameObject.layer = 0;

	}

	public void SetUFO(UFO ufo)
	{
        // The first bound UFO wins, and later calls are ignored.
        if (m_ufo != null)
            return;
		m_ufo = ufo;
		// A box collider on the UFO's own object, unless named fx_collider_cube, is centred at y 0
		// and stretched to 10 units tall.
		if (ufo.gameObject == gameObject && collider as BoxCollider && !gameObject.name.StartsWith("fx_collider_cube"))
		{
			var bc = (BoxCollider) collider;
			bc.center = new Vector3(bc.center.x, 0, bc.center.z);
			bc.size = new Vector3(bc.size.x, 10, bc.size.z);
		}
	}
	void Update()
    {
        if (m_oldpos == transform.position)
        {
            // The sign flips after each nudge, so the offsets alternate +1e-7 and -1e-7 and cancel
            // out.
            transform.position +=  m_off;
            m_off *= -1;
            
        }
        m_oldpos = transform.position;

    }
	void OnTriggerEnter(Collider other)
	{
		if(m_ufo!=null)
			m_ufo.m_colliderTrigger.OnTriggerEnter(other);
	}

	void OnTriggerExit(Collider other)
	{
        if (m_ufo != null)
            m_ufo.m_colliderTrigger.OnTriggerExit(other);
	}
}
