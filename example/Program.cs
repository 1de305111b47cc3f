/*
 * Builds a scene in the stub engine and then drives it by hand. The scene holds an 8-wide ground
 * box, a commando and one configured sentinel. The driving steps the loop, moves the sentinel onto
 * the ground, sends it flip, hit and contact messages, and logs its position, facing, health and
 * visibility. Scene clears the engine's shared object list and clock, so it must run before
 * anything else, and the tests reuse it for each fresh setup.
 */
using UnityEngine;

// Plays the engine's part.
public static class Program {

	public static sentinel Scene() {
		Engine.Clear();
		Box("ground", "ground", 0, -0.5f, 8);
		Box("Commando", "player", -1, 0.5f, 1).AddComponent<commando>();
		GameObject enemy = Box("enemy_sentinel", "enemy", 0, 3, 1);
		enemy.tag = "enemy";
		enemy.AddComponent<Animator>();
		enemy.AddComponent<Renderer>();
		sentinel s = enemy.AddComponent<sentinel>();
		// Points are children of the sentinel, so with scale 1 and the sentinel at (0, 3) this
		// probe sits at (0.5, 2.45).
		s.groundDetect = Point(s, 0.5f, -0.55f);
		s.gunCollider = s.playerDetectStart = Point(s, 0.6f, 0.1f);
		s.playerDetectStop = Point(s, 5, 0.1f);
		// NameToLayer numbers names in first-use order and keeps them across Clear, so ground is
		// layer 0 and this mask is 1 << 0 = 1.
		s.whatIsGround.value = 1 << LayerMask.NameToLayer("ground");
		s.ammo = new GameObject("bullet");
		s.ammo.AddComponent<Rigidbody2D>();
		s.gore = new GameObject("gore").AddComponent<ParticleSystem>();
		s.iceShardExplosion = new GameObject("iceShards").AddComponent<ParticleSystem>();
		// Each name must match a public field of sentinel, or GetField gives null and SetValue
		// throws.
		foreach (string clip in "freeze iceShard ak47 mp5 phaser".Split())
			typeof(sentinel).GetField(clip).SetValue(s, new AudioClip { name = clip });
		s.health = 30;
		s.fireRate = 2;
		s.bulletSpeed = 500;
		s.scoreInc = 100;
		s.boss = s.facingRight = true;
		return s;
	}

	static GameObject Box(string name, string layer, float x, float y, float width) {
		GameObject o = new GameObject(name) { layer = LayerMask.NameToLayer(layer), transform = { position = new Vector3(x, y, 0) } };
		o.AddComponent<BoxCollider2D>().size = new Vector2(width, 1);
		return o;
	}

	static Transform Point(sentinel s, float x, float y) => new GameObject("point") { transform = { parent = s.transform, localPosition = new Vector3(x, y, 0) } }.transform;

	public static void Steps(int count) {
		for (int i = 0; i < count; i++) Engine.Step();
	}

	// As gravity would.
	public static void Land(sentinel s) => s.transform.position = new Vector3(0, 0.5f, 0);

	public static void Flip(sentinel s) => s.gameObject.SendMessage("flipCharacter");

	/// <summary>
	/// Damage travels in x and freezing in y of one Vector2.
	/// </summary>
	public static void Hit(sentinel s, float damage, float freezing) => s.gameObject.SendMessage("bulletHit", new Vector2(damage, freezing));

	// The engine tells both sides of a contact.
	public static void Touch(sentinel a, sentinel b) {
		a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(b.gameObject));
		b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(a.gameObject));
	}

	/// <summary>
	/// The stub copies components shallowly, so the twin's detection points still hang off the
	/// original's transform.
	/// </summary>
	public static sentinel Twin(sentinel s) => Object.Instantiate(s, s.transform.position, s.transform.rotation) as sentinel;

	static void Show(string step, sentinel s) => Debug.Log(step + ": at " + s.transform.position + ", facing right " + s.facingRight + ", health " + s.health + ", visible " + s.gameObject.renderer.enabled);

	public static void Main() {
		sentinel s = Scene();
		Steps(10);
		Land(s);
		Steps(200);
		Show("patrolled", s);
		Steps(60);
		Show("shooting", s);
		Hit(s, 10, 1);
		Steps(20);
		Show("frozen", s);
		Hit(s, 20, 0);
		Show("dead", s);
		s.reactivateEnemy();
		Steps(10);
		Show("reactivated", s);
		Flip(s);
		Hit(s, 10, 0);
		Steps(13);
		Show("hit", s);
		sentinel other = Twin(s);
		Flip(other);
		Touch(s, other);
		Show("touched", s);
		Show("twin", other);
	}
}
