/*
 * Moves its object at a constant velocity each frame and flags dead once life, counted down in
 * seconds, goes below zero.
 */
using UnityEngine;

public class CS_DetectionParticle : MonoBehaviour
{
    public float life;
    public Vector3 velocity;
    public bool dead;

    public void Init(float hp, Vector3 vec)
    {
        life = hp;
        velocity = vec;
    }

    void Update()
    {
        life -= Time.deltaTime;
        if (life < 0)
        {
            dead = true;
        }
        this.transform.position += velocity * Time.deltaTime;
    }
}
