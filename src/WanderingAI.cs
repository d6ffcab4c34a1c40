using UnityEngine;

/// <summary>
/// Enemy that walks its waypoints in order and shoots the player with its RayGun while he is in
/// range. Dies when the player's bolts take its health.
/// </summary>
public class WanderingAI : MonoBehaviour
{
    public Waypoints _waypoints;
    public RayGun _rayGun;
    public float _speed = 2f;
    public float _attackRange = 6f;
    public int _health = 30;
    public bool isDead;
    public string _stance = "WALKING";
    private int _currentPoint;
    private Transform _player;
    private Animator _anim;

    void Start()
    {
        _player = GameObject.Find("PlayerMax").transform;
        _anim = GetComponent<Animator>();
    }

    void Update()
    {
        if (isDead)
        {
            return;
        }
        if (Vector3.Distance(transform.position, _player.position) <= _attackRange)
        {
            transform.LookAt(new Vector3(_player.position.x, transform.position.y, _player.position.z));
            if (!_stance.Equals("ATTACKING"))
            {
                _stance = "ATTACKING";
                _rayGun.startShooting();
            }
            return;
        }
        if (_stance.Equals("ATTACKING"))
        {
            // Stopped here so a quick return into range does not run two attack loops.
            _rayGun.StopAllCoroutines();
            _anim.SetBool("isIdle", false);
            _stance = "WALKING";
        }
        Vector3 point = _waypoints.points[_currentPoint].position;
        transform.LookAt(new Vector3(point.x, transform.position.y, point.z));
        transform.position = Vector3.MoveTowards(transform.position, point, _speed * Time.deltaTime);
        if (Vector3.Distance(transform.position, point) < 0.1f)
        {
            _currentPoint = (_currentPoint + 1) % _waypoints.points.Length;
        }
    }

    /// <summary>
    /// Like the player's takeDamage, the amount is added, so damage is negative.
    /// </summary>
    public void takeDamage(int damage)
    {
        if (isDead)
        {
            return;
        }
        _health += damage;
        if (_health <= 0)
        {
            isDead = true;
            _rayGun.StopAllCoroutines();
        }
    }
}
