using UnityEngine;

/// <summary>
/// The pusher. Once moving it runs forward along the track every frame until stopped.
/// </summary>
public class Player : MonoBehaviour
{
    public float speed = 10f;
    public Animator anim;

    private bool moving = false;

    private void Update()
    {
        if (moving) transform.position += Vector3.forward * (speed * Time.deltaTime);
    }

    public void Move() { moving = true; }
    public void Stop() { moving = false; }
    public void EnterTunnel() { anim.SetTrigger("Tunnel"); }
}
