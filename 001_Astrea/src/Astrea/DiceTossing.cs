/*
 * Pressing Space resets the body's rotation and adds a torque picked per axis between the two
 * bounds. It then fires an impulse whose x and y point toward a random spot on a circle and whose
 * z is fixed.
 */
using UnityEngine;

namespace Astrea
{
    public class DiceTossing : MonoBehaviour
    {
        public Rigidbody rb;
        public float force;
        public Vector3 dirMinTorque;
        public Vector3 dirMaxTorque;

        public float zForceMultiplier;

        private Vector3 startingPos;
        private Vector3 endingPos;

        public Camera cam;

        private void Update()
        {            
            if (Input.GetKeyDown(KeyCode.Space))
            {
                float x = Random.Range(dirMinTorque.x, dirMaxTorque.x);
                float y = Random.Range(dirMinTorque.y, dirMaxTorque.y);
                float z = Random.Range(dirMinTorque.z, dirMaxTorque.z);

                transform.rotation = Quaternion.identity;
                rb.AddTorque(x,y,z);

                // At the origin, angle 90 gives (100, 0, 0), which normalizes to (1, 0, 0) and is
                // then scaled by force. The int overload of Random.Range excludes 360.
                var dir = GetPointOnCirclePerimeter(transform.position, 100, Random.Range(0,360)).normalized * force;
                
                // z is set to zForceMultiplier directly, not scaled by force.
                dir = new Vector3(dir.x, dir.y, zForceMultiplier);

                rb.AddForce(dir, ForceMode.Impulse);

            }
        }

        Vector3 GetMousePosition()
        {
            return cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z));
        }

        Vector3 GetPointOnCirclePerimeter(Vector3 center, float radius, int angle)
        {
            Vector3 pos;
            // Sine on x and cosine on y put angle 0 straight up on +y and 90 on +x; z is dropped
            // to 0.
            pos.x = center.x + radius * Mathf.Sin(angle * Mathf.Deg2Rad);
            pos.y = center.y + radius * Mathf.Cos(angle * Mathf.Deg2Rad);
            
            pos.z = 0;
            
            return pos;
        }

    }
}
