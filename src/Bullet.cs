using UnityEngine;

/// <summary>
/// A bullet for show: it flies straight ahead and is gone after its life time. Damage is dealt by the attack, not by it.
/// </summary>
public class Bullet : MonoBehaviour
{
    [SerializeField] private float speed = 40f;
    [SerializeField] private float lifeTime = 0.5f;

    public void Fire(GameObject shooter)
    {
        Destroy(gameObject, lifeTime);
    }

    private void Update()
    {
        transform.position += transform.rotation * Vector3.forward * (speed * Time.deltaTime);
    }
}
