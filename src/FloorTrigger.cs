/*
 * Forwards trigger enter and exit of colliders tagged DimensionTower to the DimensionFloor on the
 * collider's parent, which shows its monsters only while inside.
 */
using UnityEngine;

public class FloorTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider col)
    {
        if (!col.gameObject.tag.Equals("DimensionTower"))
            return;

        // The floor component sits on the collider's parent, not on the collider's own object.
        DimensionFloor floor = col.transform.parent.GetComponent<DimensionFloor>();
        if (floor != null)
        {
            floor.FloorTrigger(true);
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (!col.gameObject.tag.Equals("DimensionTower"))
            return;

        DimensionFloor floor = col.transform.parent.GetComponent<DimensionFloor>();
        if (floor != null)
        {
            floor.FloorTrigger(false);
        }
    }
}
