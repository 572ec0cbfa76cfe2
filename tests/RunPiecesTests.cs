/*
 * Builds small scenes on a freshly reset engine to test single run pieces. It covers a
 * destructible being killed and revived, a wagon touch under each upgrade, a bullet from its pool,
 * track sections' lane ends and height lookup, and a path mesh. The constructor runs before each
 * test and clears the pause handlers and the pause, so an earlier test cannot leave the game
 * paused.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Sits on the owner and records, in order, the messages the destructible sends it. The private
/// methods are reached by message name.
/// </summary>
public class DeathRecorder : MonoBehaviour
{
	public List<string> calls = new List<string>();
	void DeathSound() { calls.Add("DeathSound"); }
	void Deactivate() { calls.Add("Deactivate"); }
}

[Collection("Engine")]
public class RunPiecesTests
{
	public RunPiecesTests()
	{
		Engine.Reset();
		PauseManager.onPause = PauseManager.onResume = null;
		PauseManager.Resume();
	}

	// An owner with a destructible child of the given health at the origin.
	static GameObject Owner(int health)
	{
		// Engine.Prefab builds the template, and Instantiate gives the test its own copy.
		GameObject prefab = Engine.Prefab(() =>
		{
			GameObject owner = new GameObject("Owner");
			owner.AddComponent<DeathRecorder>();
			GameObject zone = new GameObject("Zone");
			zone.layer = 16;
			zone.transform.parent = owner.transform;
			// The zone has a radius of 5 around the origin, where the wagon and the bullet end up.
			zone.AddComponent<SphereCollider>().radius = 5f;
			zone.AddComponent<Destructible>().health = health;
			return owner;
		});
		return (GameObject)Object.Instantiate(prefab);
	}

	[Fact]
	public void DeadDestructibleIgnoresKillUntilRevived()
	{
		GameObject owner = Owner(3);
		Destructible d = owner.GetComponentInChildren<Destructible>();
		List<string> calls = owner.GetComponent<DeathRecorder>().calls;
		d.SendMessage("Kill");
		// The second Kill comes while the destructible is dead, so it adds nothing. The two calls
		// are DeathSound and Deactivate from the first Kill.
		d.SendMessage("Kill");
		Assert.Equal(2, calls.Count);
		// Revive restores the health of 3, and the next Kill is acted on again, making 4 calls.
		d.Revive();
		Assert.Equal(3, d.health);
		d.SendMessage("Kill");
		Assert.Equal(4, calls.Count);
	}

	// A wagon (collider with rigidbody) overlapping the origin for a frame.
	static void WagonTouches()
	{
		// The new wagon sits at the origin inside the zone, and one frame of 0.02 seconds lets the
		// overlap register.
		GameObject wagon = new GameObject("Wagon", typeof(SphereCollider), typeof(Rigidbody));
		Engine.RunFrame(0.02f);
		Object.Destroy(wagon);
	}

	[Fact]
	public void PlayerTouchIgnoresDeathWithoutKilling()
	{
		// With the afterburner, the touch sets ignoreDeath but costs no health and does not drill.
		Player.Upgrades = new[] { Upgrade.AFTERBURNER, Upgrade.NONE };
		GameObject owner = Owner(1);
		Destructible d = owner.GetComponentInChildren<Destructible>();
		WagonTouches();
		Assert.True(d.ignoreDeath);
		Assert.False(d.drilled);
		Assert.Equal(1, d.health);
	}

	[Fact]
	public void AdamantiteDrillDrillsTouchedDestructible()
	{
		// With the drill, the touch drains the single point of health, and the owner hears
		// DeathSound and then Deactivate.
		Player.Upgrades = new[] { Upgrade.ADAMANTITE_DRILL, Upgrade.NONE };
		GameObject owner = Owner(1);
		Destructible d = owner.GetComponentInChildren<Destructible>();
		WagonTouches();
		Assert.True(d.drilled);
		Assert.Equal(0, d.health);
		Assert.Equal(new[] { "DeathSound", "Deactivate" }, owner.GetComponent<DeathRecorder>().calls);
	}

	[Fact]
	public void BulletTakesOneHealthAndReturnsToPool()
	{
		Destructible d = Owner(2).GetComponentInChildren<Destructible>();
		GameObject prefab = Engine.Prefab(() =>
		{
			GameObject b = new GameObject("Bullet");
			b.AddComponent<Bullet>();
			return b;
		});
		// A Bullet with init set and a prefab sets up the pool on its first frame, and
		// Bullet.Create can draw from the pool only after that.
		Bullet init = new GameObject("BulletInit").AddComponent<Bullet>();
		init.init = true;
		init.prefab = prefab;
		Engine.RunFrame(0.02f);
		// The bullet starts 50 above the origin. Ten frames of 0.02 seconds must be enough for it
		// to reach the zone, take health from 2 to 1 and go back to the pool inactive.
		GameObject bullet = Bullet.Create(new Vector3(0f, 50f, 0f), Quaternion.identity);
		for (int i = 0; i < 10; i++)
			Engine.RunFrame(0.02f);
		Assert.Equal(1, d.health);
		Assert.False(bullet.active);
	}

	static void TrackPool()
	{
		GameObject prefab = Engine.Prefab(() =>
		{
			GameObject root = new GameObject("Track");
			TrackSection s = root.AddComponent<TrackSection>();
			// Each section has three lanes, and every lane has a rail, a start part and an end
			// part, all children of the root.
			GameObject[][] parts = { s.rails = new GameObject[3], s.starts = new GameObject[3], s.ends = new GameObject[3] };
			foreach (GameObject[] part in parts)
				for (int i = 0; i < 3; i++)
				{
					part[i] = new GameObject("Part");
					part[i].transform.parent = root.transform;
				}
			return root;
		});
		// As with bullets, an init section fills the track pool on its first frame.
		TrackSection init = new GameObject("TrackInit").AddComponent<TrackSection>();
		init.init = true;
		init.prefab = prefab;
		Engine.RunFrame(0.02f);
	}

	[Fact]
	public void EveryAllowedNextPieceContinuesALane()
	{
		TrackPool();
		// availablePieces is indexed by piece, and each entry lists the pieces that may follow it.
		for (int p = 0; p < TrackSection.availablePieces.Length; p++)
			foreach (int next in TrackSection.availablePieces[p])
			{
				TrackSection s = TrackSection.Create((TrackPiece)p);
				s.SetNext((TrackPiece)next);
				bool open = false;
				for (int i = 0; i < 3; i++)
					open |= s.rails[i].active && !s.ends[i].active;
				Assert.True(open, (TrackPiece)p + " -> " + (TrackPiece)next);
				// Reset clears the created sections between pairs, so each check starts on its
				// own.
				TrackSection.Reset();
			}
	}

	[Fact]
	public void SectionAtHeightIsTheOneCoveringIt()
	{
		TrackPool();
		TrackSection a = TrackSection.Create(TrackPiece.TRIPLE);
		TrackSection b = TrackSection.Create(TrackPiece.LEFT);
		a.transform.position = Vector3.zero;
		// With sections at 0 and -200, height 50 falls in a, -150 falls in b and -350 falls in
		// neither.
		b.transform.position = new Vector3(0f, -200f, 0f);
		a.SetNext(b.sectionType);
		b.SetPrevious(a.sectionType);
		// A triple followed by a left piece caps lanes 1 and 2 and leaves lane 0 open.
		Assert.True(a.ends[1].active && a.ends[2].active && !a.ends[0].active);
		Assert.Same(a, TrackSection.TrackSectionsAtHeight(50f));
		Assert.Same(b, TrackSection.TrackSectionsAtHeight(-150f));
		Assert.Null(TrackSection.TrackSectionsAtHeight(-350f));
		TrackSection.Reset();
		// After Reset no section is found, even at a height a covered before.
		Assert.Null(TrackSection.TrackSectionsAtHeight(0f));
	}

	// A path left at its own length and point spacing, 100 each, still builds its strip.
	[Fact]
	public void PathAtItsOwnValuesBuildsItsMesh()
	{
		PathMesh path = new GameObject("path", typeof(PathMesh)).GetComponent<PathMesh>();
		// One frame lets the new component build its mesh before the vertices are counted.
		Engine.RunFrame(0.02f);
		Assert.Equal(200, path.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
	}
}
