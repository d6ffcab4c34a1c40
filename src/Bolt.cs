using UnityEngine;

/// <summary>
/// Laser bolt fired by a RayGun. With a target (an enemy's shot at the player) it flies to the
/// target and hurts only the player; without one (the player's shot) it flies straight ahead and
/// hurts only enemies, so no shooter hits itself.
/// </summary>
public class Bolt : MonoBehaviour
{
    public float _speed = 12f;
    public float _range = 25f;
    public int _damage = -10;
    private Transform _target;
    private bool _fromEnemy;
    private float _flown;
    private bool _done;

    public void startFlying(Transform target)
    {
        _target = target;
        _fromEnemy = target != null;
    }

    void Update()
    {
        if (_done)
        {
            return;
        }
        float step = _speed * Time.deltaTime;
        if (_target != null)
        {
            transform.LookAt(_target.position);
            transform.position = Vector3.MoveTowards(transform.position, _target.position, step);
            if (Vector3.Distance(transform.position, _target.position) < 0.05f)
            {
                hit(_target.GetComponentInParent<PlayerControllerManager>(), null);
                return;
            }
        }
        else
        {
            transform.position += transform.forward * step;
        }
        _flown += step;
        if (_flown >= _range)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (_done)
        {
            return;
        }
        if (_fromEnemy)
        {
            PlayerControllerManager player = other.GetComponentInParent<PlayerControllerManager>();
            if (player != null)
            {
                hit(player, null);
            }
        }
        else
        {
            WanderingAI enemy = other.GetComponentInParent<WanderingAI>();
            if (enemy != null)
            {
                hit(null, enemy);
            }
        }
    }

    // Destroy waits for the frame's end, so _done keeps a bolt from hitting twice.
    private void hit(PlayerControllerManager player, WanderingAI enemy)
    {
        _done = true;
        if (player != null)
        {
            player.takeDamage(_damage);
        }
        if (enemy != null)
        {
            enemy.takeDamage(_damage);
        }
        Destroy(gameObject);
    }
}
