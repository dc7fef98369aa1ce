/*
 * Bends a plant mesh sideways as a layer-8 body passes through its trigger, then lets it swing
 * back on a damped spring. Entering records which side the body came from, and a fast downward
 * entry kicks the spring. The bend follows the body only once it has crossed the plant's centre,
 * and leaving hands the current bend to the spring in Update.
 */
using UnityEngine;

public class SFFoliage : MonoBehaviour {
    public float Elasticity = 1.0f;
    public float Spring = 1.0f;
    public float Damping;
    public MeshFilter MFilter;
    float _enterOffset;
    bool _isBending;
    bool _isRebounding;
    float _offset;
    float _offsetForce;

	void OnTriggerEnter2D(Collider2D col) 
    {
        if (col.gameObject.layer==8)
        {
            _enterOffset = col.transform.position.x-transform.position.x;
        }
        else return;
        Rigidbody2D rig = col.GetComponent<Rigidbody2D>();
        // Landing faster than 1 unit per second downward kicks the plant away from the body's
        // side, e.g. velocity y -3 from the left adds +3.
        if (rig.velocity.y < -1.0f) {
            if (col.transform.position.x < transform.position.x)
            {
                _offsetForce -= rig.velocity.y;
            }
            else
            {
                _offsetForce += rig.velocity.y;
            }
            _isRebounding = true;
        }
	}

	void OnTriggerStay2D(Collider2D col) 
    {
        if (col.gameObject.layer == 8)
        {

            float colliderDistance = col.transform.position.x - transform.position.x;
            // The bend starts only when the body's side of the centre differs from its entry side,
            // and then continues until exit.
            if (_isBending || Mathf.Sign(_enterOffset) != Mathf.Sign(colliderDistance))
            {


                _isRebounding = false;
                _isBending = true;

 

                float colliderWidthHalf = col.bounds.size.x * 0.5f;
                // Maps the body's offset across its own width to -1..1, e.g. width 1 and distance
                // 0.25 give 0.5.
                _offset = map(colliderDistance, -colliderWidthHalf, colliderWidthHalf, -1.0f, 1.0f);

                setVertHorizontalOffset(_offset);
            }
        }
    }

    void setVertHorizontalOffset(float offset) {

        // MeshFilter.mesh gives this object its own mesh instance, so other plants sharing the
        // asset are not bent.
        Vector3[] verts = MFilter.mesh.vertices;
        // Vertices 1 and 3 shift by offset times Elasticity/4; with Elasticity 1 and offset 0.5
        // they move 0.125.
        verts[1].x = 0.5f + offset*(Elasticity/4.0f);
        verts[3].x = -0.5f + offset * (Elasticity / 4.0f);
        MFilter.mesh.vertices = verts;
    }

    void OnTriggerExit2D(Collider2D col) {
        if (col.gameObject.layer == 8)
        {


            if (_isBending)
            {
                _offsetForce += _offset;
            }
            _isBending = false;
            _isRebounding = true;
        }
    }

    void Update() {
        if (_isRebounding)
        {

            // Spring pull toward 0, then a divide by 1 + Damping/10 each frame; the swing stops
            // once the force drops below 0.00005.
            _offsetForce += -_offset * Time.deltaTime * 20 * Spring;
            _offsetForce /= 1.0f + Damping / 10;

            _offset += _offsetForce * Time.deltaTime;

            setVertHorizontalOffset(_offset);

            if (Mathf.Abs(_offsetForce) < 0.00005f)
            {
                _offsetForce = 0.0f;
                _isRebounding = false;
            }
        }
    }

    float map(float value, float leftMin, float leftMax, float rightMin, float rightMax) {
        // Linear remap from one range to another; leftMax must differ from leftMin.
        return rightMin + (value - leftMin) * (rightMax - rightMin) / (leftMax - leftMin);
    }
}
