/*
 * Fires bolts from shootPos and, when a slider is set, keeps weapon energy between 0 and 100 on
 * it. Each shot costs 3 energy; with less left the shot is refused and the slider flashes red. A
 * check every 4 seconds starts fillUpRayGun after shooting; it waits 4 seconds, then adds 1 every
 * 0.1 seconds until 100 or a new shot. On an enemy, startShooting plays attack animations and
 * shoots at the player's _charTransform while the WanderingAI is alive and ATTACKING.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RayGun : MonoBehaviour {

	private Transform target;
	private GameObject player;
	//shoot
	public GameObject bullet;
	public Transform shootPos;
	//sound
	private AudioSource _audioS;
	public AudioClip _laserShoot;
	//enemy
	public WanderingAI _wanderingAI;
	public Slider _weaponSLider;
	private bool _userIsShooting;
	//blinker
	public GameObject _steamAndSound;
	private bool _isBlinkingRed;

	void Start(){
		// The player named PlayerMax, as PlayerSpawner names it, must already exist when Start
		// runs.
		player = GameObject.Find("PlayerMax");
		_audioS = GetComponent<AudioSource>();
	    // Every 4 seconds, starting after 4, checks whether a shot happened since the last check.
	    InvokeRepeating("userStartedShooting",4.0f,4.0f);
	}

	public void startShooting(){
        
        _wanderingAI.GetComponent<Animator>().SetBool("isIdle", true);
        StartCoroutine(shootAtCo());
	}

	/// <summary>
	/// The first two shots are 5.2 seconds apart and later ones 3.2 seconds apart, with each shot
	/// 1.2 seconds after its attack trigger.
	/// </summary>
	private IEnumerator shootAtCo(){
        
        _wanderingAI.GetComponent<Animator>().SetTrigger("attack");
		yield return new WaitForSeconds(1.2f);
        if (!_wanderingAI.isDead){
            shootAt(player.GetComponent<PlayerControllerManager>()._charTransform);
        }
		yield return new WaitForSeconds(2f);
		while(!_wanderingAI.isDead && _wanderingAI._stance.Equals("ATTACKING")){
			yield return new WaitForSeconds(2f);
            _wanderingAI.GetComponent<Animator>().SetTrigger("attack");
			yield return new WaitForSeconds(1.2f);
            if (!_wanderingAI.isDead)
            {
                shootAt(player.GetComponent<PlayerControllerManager>()._charTransform);
            }
		}
	}

	public void shootAt(Transform target) {
        if (_weaponSLider != null){   
            if(!_weaponSLider.gameObject.activeInHierarchy){
                _weaponSLider.gameObject.SetActive(true);
            }   
            _userIsShooting = true;
            // For example, 4 energy allows one shot and leaves 1; with 2 left the shot is refused.
            if (_weaponSLider.value >= 3){  
                    _weaponSLider.value -= 3;
            }else{
                StartCoroutine(showRedSlider());
                return;
            }
        }
		this.target = target;
        Vector3 spawnPosition = new Vector3 (shootPos.position.x,shootPos.position.y,shootPos.position.z);
        GameObject bolt = Instantiate(bullet, spawnPosition, shootPos.rotation);
		bolt.GetComponent<Bolt>().startFlying(target);
        _audioS.PlayOneShot(_laserShoot,1f);
	}
	private void userStartedShooting(){
		if(_userIsShooting){
			_userIsShooting = false;
			// A recharge still in its pause is replaced, so only one refills the gun.
			StopCoroutine("fillUpRayGun");
			StartCoroutine("fillUpRayGun");
		}
	}

	private IEnumerator fillUpRayGun(){
		yield return new WaitForSeconds(4f);
		// From empty, a full refill takes 4 seconds plus 100 × 0.1 seconds, about 14 seconds; a
		// shot stops it, and at 100 the slider is hidden.
		while(_weaponSLider.value < 100 && !_userIsShooting){
			if (_userIsShooting)
			{
				break;
			}
			yield return new WaitForSeconds(.1f);
			if (_userIsShooting)
			{
				break;
			}
			_weaponSLider.value += 1;
			if(_weaponSLider.value == 100){
				if(_weaponSLider.gameObject.activeInHierarchy){
					_weaponSLider.gameObject.SetActive(false);
				}
				_userIsShooting = false;
			}
		}
	}
	
	private IEnumerator showRedSlider(){
		StartCoroutine(steamAndSound());
		int flashCount = 0;
		// Flashes red and then black, 2 seconds per cycle, for at most four cycles, and stops
		// early once energy reaches 4.
		while(flashCount <= 3 && _weaponSLider.value < 4){  
			yield return new WaitForSeconds(1f);
			flashCount = flashCount + 1;
			_weaponSLider.GetComponentInChildren<Image>().color = Color.red;
			yield return new WaitForSeconds(1f);
			_weaponSLider.GetComponentInChildren<Image>().color = Color.black;
		}	
	}

	private IEnumerator steamAndSound(){
		// Does nothing while the effect is already active, so overlapping calls do not restart its
		// 8-second timer.
		if(!_steamAndSound.activeInHierarchy){
			_steamAndSound.SetActive(true);
			yield return new WaitForSeconds(8f);
			_steamAndSound.SetActive(false);
		}
	}

}
