/*
 * Each test gets a fresh scene from the field initializer and sends console output into its own
 * log. It takes one step so Start runs at time zero, then puts the sentinel on the ground before
 * acting. The assertions read position, facing, health, animator flags, the log and clones found
 * by name.
 */
using UnityEngine;
using Xunit;
using static Program;

// One class, since the engine is static.
public class sentinelTests {
	sentinel s = Scene();
	System.IO.StringWriter log = new();
	Vector3 at => s.transform.position;
	bool Anim(string name) => s.GetComponent<Animator>().GetBool(name);

	public sentinelTests() {
		System.Console.SetOut(log);
		Engine.Step();
		Land(s);
	}

	[Fact]
	public void patrolsOnGroundAndTurnsAtTheLedge() {
		Steps(200);
		Assert.True(!s.facingRight && at.x is > 3.5f and < 3.7f);
	}

	[Fact]
	public void shootsTheCommandoInSightOncePerInterval() {
		Flip(s);
		Steps(60);
		// Three pieces mean ak47 appears twice in the log over 60 steps, which is 1.2 seconds of
		// game time.
		Assert.True(Anim("playerSpotted") && GameObject.Find("bullet(Clone)").rigidbody2D.velocity.x == -10 && log.ToString().Split("ak47").Length == 3);
	}

	[Fact]
	public void aHitHurtsAndTurnsItToTheCommando() {
		Hit(s, 10, 0);
		Steps(13);
		Assert.True(!s.facingRight && s.health == 20 && GameObject.Find("gore(Clone)").GetComponent<ParticleSystem>().isPlaying);
	}

	[Fact]
	public void freezesAndNeitherMovesNorTurns() {
		Hit(s, 10, 1);
		Steps(20);
		Assert.True(Anim("frozen") && s.facingRight && at.x == 0);
	}

	[Fact]
	public void dyingHidesItScoresAndClearsTheGame() {
		Hit(s, 30, 1);
		commando player = GameObject.Find("Commando").GetComponent<commando>();
		Assert.True(player.cleared && player.score == 100 && !s.gameObject.renderer.enabled && at.y < -99 && GameObject.Find("iceShards(Clone)"));
	}

	[Fact]
	public void touchingTurnsEachOnceButNotAFrozenOne() {
		sentinel other = Twin(s);
		Touch(s, other);
		// Both began facing right, so each turned once from the single contact.
		Assert.False(s.facingRight || other.facingRight);
		Hit(other, 1, 1);
		Touch(s, other);
		Assert.True(s.facingRight && !other.facingRight);
	}

	[Fact]
	public void reactivatesAtItsSpawnIdleUntilGround() {
		Engine.Step();
		Hit(s, 30, 1);
		s.reactivateEnemy();
		Steps(5);
		Assert.True(at.Equals(new Vector3(0, 3, 0)) && s.health == 30 && !Anim("frozen") && s.gameObject.renderer.enabled);
	}
}
