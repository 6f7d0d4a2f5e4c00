/*
 * Rotates the gun toward the mouse every frame. It uses AnimationHandler.scale to tell whether the
 * player is mirrored.
 */
using UnityEngine;

public class GunController : MonoBehaviour
{
    public AnimationHandler anims;
    Vector2 mouseDir;

    private void Update()
    {
        mouseDir = MouseToPlayerDistance();
        SetGunDir();
    }
    Vector2 MouseToPlayerDistance()
    {
        Vector3 mouseScreenPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        mouseScreenPosition = Camera.main.ScreenToWorldPoint(mouseScreenPosition);
        return ((Vector2)(mouseScreenPosition - transform.position)).normalized;
    }
    void SetGunDir()
    {
        float angle;
        if (anims.scale > 0) {
            angle = Mathf.Atan2(mouseDir.y, mouseDir.x) * Mathf.Rad2Deg;
        }else {
            // When the player is flipped, the parent's negative x scale mirrors the gun, so the
            // direction is inverted before taking the angle. For example, a mouse straight left
            // gives atan2(0, 1) = 0 degrees.
            angle = Mathf.Atan2(-mouseDir.y, -mouseDir.x) * Mathf.Rad2Deg;
        }
        transform.eulerAngles = new Vector3(0, 0, angle );
       
    }
}
