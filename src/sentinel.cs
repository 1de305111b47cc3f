/*
 * A Unity 2D enemy that does nothing until its ground probe first touches ground. After that, each
 * physics step it either patrols or, when a linecast finds the player layer, shoots on a fire-rate
 * timer. Hits arrive through bulletHit, which may freeze it, subtract damage and spawn particles.
 * On death it hides itself, drops out of view and reports score to the "Commando" object.
 * reactivateEnemy puts it back at its spawn point with full health.
 */
using UnityEngine;
using System.Collections;

public class sentinel : MonoBehaviour {

	protected Animator anim;

	public ParticleSystem gore;
	public ParticleSystem iceShardExplosion;
	public Transform playerDetectStart;
	public Transform playerDetectStop;
	public Transform groundDetect;
	public Transform gunCollider;

	public GameObject ammo;
	public AudioClip freeze;
	public AudioClip iceShard;
	public AudioClip ak47;
	public AudioClip mp5;
	public AudioClip phaser;

	/// <summary>
	/// Spawn position captured in Start; reactivateEnemy moves the enemy back here.
	/// </summary>
	Vector3 origin;
	GameObject player;
	Vector3 velocity;
	
	public float health;
	/// <summary>
	/// Copy of the inspector health taken in Start, so reactivateEnemy can restore it.
	/// </summary>
	float maxHealth;

	public float bulletSpeed;
	public float fireRate;
	/// <summary>
	/// Earliest time of the next shot, moved forward by 1/fireRate seconds at a time; with fireRate
	/// 2 each advance adds 0.5.
	/// </summary>
	float lastFire;
	float damage;

	public int scoreInc;

	float groundRadius = 0.1f;
	float gunRadius = 0.3f;
	float speed = 1f;
	public bool playerSpotted;
	public bool gunCollide;
	public bool grounded;
	public bool facingRight;
	public bool boss;
	bool frozen;
	public bool start; // check if the enemy has spawned into the correct ground
	bool dead;
	public LayerMask whatIsGround;
	// Use this for initialization
	void Start () {
		origin = transform.position;
		maxHealth = health;

		velocity = new Vector3 (speed, 0, 0);
		anim = GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void FixedUpdate() {
		grounded = Physics2D.OverlapCircle (groundDetect.position, groundRadius, whatIsGround);
		// start latches true here and is cleared only by reactivateEnemy, so an enemy that walks
		// off ground keeps acting.
		if (grounded) {
			start = true;
		}

		if (start && !frozen && !dead) {
			raycasting();

			if (playerSpotted) {
				anim.SetBool("playerSpotted",playerSpotted); 
				shoot ();
			} 
			else {
				anim.SetBool("playerSpotted",playerSpotted); 
				patrol ();
			}
		}

		// This advance runs even while patrolling, frozen or dead, so lastFire trails the clock by
		// at most one interval per step.
		if (Time.time > lastFire) {
			lastFire = lastFire + 1 / fireRate;
		}


	}

	void shoot() {
		if (Time.time > lastFire) {
			print ("Last Fire:" + lastFire + "Current Time :" + Time.time);
			lastFire = lastFire + 1/fireRate;
			GameObject callBullet = Instantiate (ammo, gunCollider.position, transform.rotation) as GameObject;
			if (facingRight) {
				callBullet.rigidbody2D.AddForce (new Vector2 (bulletSpeed, 0));
			}
			else{
				callBullet.rigidbody2D.AddForce (new Vector2 (-bulletSpeed, 0));
			}
			if(this.gameObject.name == "enemy_sentinel") {
				AudioSource.PlayClipAtPoint(ak47,transform.position);
			}
			else if (this.gameObject.name == "enemy_elite"){
				AudioSource.PlayClipAtPoint(mp5, transform.position);
			}
			else {
				AudioSource.PlayClipAtPoint(phaser, transform.position);
			}

		}
	}

	void patrol() {
		// The probe at the gun uses the ground layers with radius 0.3, so it detects a wall just
		// ahead.
		gunCollide = Physics2D.OverlapCircle (gunCollider.position, gunRadius, whatIsGround);
		if (facingRight) {
			// The Translate below still uses the direction chosen before this flip, so the turn
			// takes effect on the next step.
			if (!grounded || gunCollide)
			{
				flipCharacter ();
			}
			transform.Translate (velocity.x * Time.deltaTime, 0, 0);
		} 
		else {
			if (!grounded || gunCollide)
			{
				flipCharacter ();
			}
			transform.Translate (-velocity.x * Time.deltaTime, 0, 0);

		}
	}

	void raycasting (){
		Debug.DrawLine (playerDetectStart.position, playerDetectStop.position, Color.green);
		// The mask has only the "player" layer's bit set, so other objects crossing the line are
		// ignored.
		playerSpotted = Physics2D.Linecast (playerDetectStart.position, playerDetectStop.position, 1 << LayerMask.NameToLayer ("player"));
	}

	/// <summary>
	/// Mirrors the sprite by negating the x scale and toggles facingRight to match.
	/// </summary>
	void flipCharacter(){
		// if the character is frozen they should face forward and not be flip by others
		if (!frozen) {
						facingRight = !facingRight;
						Vector3 newEnemyScale = transform.localScale;
						newEnemyScale.x *= -1;
						transform.localScale = newEnemyScale;
				}
	}

	/// <summary>
	/// Waits 0.25 seconds, then flips if needed so the enemy faces the Commando along x.
	/// </summary>
	IEnumerator waitAndTurn(){
		yield return new WaitForSeconds(0.25f);
		Vector3 enemyPosition = transform.position;
		GameObject commando = GameObject.Find ("Commando");
		Vector3 CommandoPosition = commando.transform.position;
		if (enemyPosition.x < CommandoPosition.x && !facingRight) {
			flipCharacter ();
		}
		else if(enemyPosition.x > CommandoPosition.x && facingRight){
			flipCharacter();
		}
	}

	void bulletHit(Vector2 bulletSpec) {
		// bulletSpec.x carries the damage, and a y of exactly 1 requests a freeze.
		damage = bulletSpec.x;
		if (bulletSpec.y == 1 && !frozen && !name.Contains("commander")) {
			frozen = true;
			anim.SetBool("frozen",frozen); 
			AudioSource.PlayClipAtPoint(freeze,transform.position);
		}

		if (!frozen) {
			StartCoroutine(waitAndTurn ());
		}

		// Example: health 10 and a hit of 15 leave -5; later hits skip this block.
		if (health > 0) {
			health -= damage;
			bloodGore();
		}

		// dead keeps the score from being sent again when further hits land on the dead enemy.
		if (health <= 0 && !dead) {
			if (frozen) {
				AudioSource.PlayClipAtPoint(iceShard, transform.position);
				iceExplosion();
			}
			dead = true;
			gameObject.renderer.enabled = false;
			// Instead of being destroyed, the enemy moves 100 units down so reactivateEnemy can
			// reuse it.
			transform.position += new Vector3(0f,-100f,0f);
			player = GameObject.Find("Commando");
			player.SendMessage("scoreUpdate" , scoreInc);
			if(boss)
				player.SendMessage("gameCleared");
		}
	}

	void bloodGore() {
		Vector3 blood = transform.position;
		blood.z = -1; // move the particle to the front
		ParticleSystem particle =  Instantiate (gore, blood, gore.transform.rotation) as ParticleSystem;
		particle.Play ();
	}

	void iceExplosion() {
		Vector3 explode = transform.position;
		explode.z = -1; // move the particle to the front
		ParticleSystem particle =  Instantiate (iceShardExplosion, explode, iceShardExplosion.transform.rotation) as ParticleSystem;
		particle.Play ();
	}

	void OnCollisionEnter2D(Collision2D otherObject){
		if (otherObject.gameObject.tag == "enemy") {
			// Each turns the other once; a frozen one stays as it is.
			otherObject.gameObject.SendMessage("flipCharacter");
		}
	}

	public void reactivateEnemy()
	{
		gameObject.renderer.enabled = true;
		transform.position = origin;
		health = maxHealth;
		frozen = false;
		anim.SetBool("frozen",frozen); 
		// With start false the enemy stays idle until its ground probe touches ground again.
		start = false;
		dead = false;
		anim.SetBool("dead",dead); 
	}
}
