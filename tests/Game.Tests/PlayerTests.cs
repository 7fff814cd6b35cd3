/*
 * Checks the first-person player on a floor; xUnit builds a new instance for every test, so each
 * starts with a fresh player at (0, 1, 0) that has run for 0.2 s. Ahead places an object with a
 * box collider straight in front on +z, where use and shots reach it. Input comes through Press,
 * held axes and single frames, and results are read from the player, its hands and the HUD
 * singletons.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : World
{
	PlayerController3D p;

	public PlayerTests()
	{
		Floor();
		p = Player(new Vector3(0, 1, 0));
		Run(0.2f);
	}

	static T Ahead<T>(float z, float y = 1.5f) where T : MonoBehaviour
	{
		// The box collider is added from the callback to the new component's own object.
		return Live(Add<T>(Make(typeof(T).Name, new Vector3(0, y, z)), c => Add<BoxCollider>(c.gameObject)));
	}

	[Fact]
	public void MovesLooksAndJumps()
	{
		// Thirty steps of forward input move the player past z 2 while it stays on the floor under
		// y 1.05.
		Press("Vertical", 30);
		Assert.True(p.transform.position.z > 2 && p.transform.position.y < 1.05f);
		// Mouse Y stays held at -100 through the Mouse X step, and pitch ends at 80; 45 on Mouse X
		// for one step turns yaw to 90, and ReleaseAll drops the hold before the jump.
		Input.Hold("Mouse Y", -100);
		Press("Mouse X", 1, 45);
		Input.ReleaseAll();
		Assert.Equal(90, p.transform.eulerAngles.y, 1);
		Assert.Equal(80, p.tCam.localEulerAngles.x, 1);

		Press("Jump");
		Run(0.1f);
		Assert.True(p.transform.position.y > 1.2f);
	}

	[Fact]
	public void ShootsTheHeldWeaponUntilItsAmmoRunsOut()
	{
		// Crate 6 ahead with 10 health; gravity is off on its body so only the shots move it.
		CrateScript crate = Ahead<CrateScript>(6);
		crate.health = 10;
		Rigidbody body = Add<Rigidbody>(crate.gameObject, r => r.useGravity = false);

		// Forty steps of Fire1 fire two shots, 10 to 8 health with 1 round left; 120 more fire
		// only that last round, so health stops at 7 and ammo at 0.
		Press("Fire1", 40);
		Assert.Equal(8, crate.health);
		Assert.True(body.velocity.z > 0);
		Assert.Equal("1", HealthUI.instance.ammo.text);
		Assert.True(p.hands[0].audio.isPlaying && p.hands[0].muzzle.isPlaying);
		Assert.NotEqual(0, p.tCam.localEulerAngles.x);

		Press("Fire1", 120);
		Assert.Equal(7, crate.health);
		Assert.Equal("0", HealthUI.instance.ammo.text);
	}

	[Fact]
	public void SwitchesOnlyToObtainedWeapons()
	{
		// Weapon 1 has not been obtained, so switching to it leaves weapon 0 held.
		p.SwitchWeapon(0, 1);
		Assert.Equal(0, p.hands[0].weapon);

		// Using ammo for weapon 1 with 6 rounds equips the shotgun, shows 6 and hides the pickup;
		// the scroll wheel then goes back to weapon 0.
		Ammo ammo = Ahead<Ammo>(2);
		ammo.wIndex = 1;
		ammo.count = 6;
		Press("E");
		Assert.Equal(1, p.hands[0].weapon);
		Assert.Equal("Shotgun", p.hands[0].rend.sprite.name);
		Assert.Equal("6", HealthUI.instance.ammo.text);
		Assert.False(ammo.gameObject.activeSelf);

		Press("Mouse ScrollWheel");
		Assert.Equal(0, p.hands[0].weapon);
	}

	[Fact]
	public void UsesSecretsAndRidesVehicles()
	{
		GameObject ui = Make("Message");
		Add<CanvasGroup>(ui);
		// MessageUI sits on a Text under an object with a CanvasGroup.
		Add<Text>(Make("Text", parent: ui)).gameObject.AddComponent<MessageUI>();
		Live(ui.transform);
		Ahead<SecretScript>(2);
		Press("E");
		Assert.Equal(1, p.orangeBoxes);
		Assert.Equal("Orange Box\nCollected 1/5", MessageUI.instance.text.text);

		SnowmobileScript sled = Ahead<SnowmobileScript>(2);
		PlayerLoop.Frame();
		Press("E");
		// Using the sled parents the player to it; driving moves the sled past z 4, and using it
		// again unparents the player and makes its rigidbody non-kinematic.
		Assert.Equal(sled.transform, p.transform.parent);
		Press("Vertical", 30);
		Assert.True(sled.transform.position.z > 4);
		PlayerLoop.Frame();
		Press("E");
		Assert.Null(p.transform.parent);
		Assert.False(p.rb.isKinematic);
	}

	[Fact]
	public void UsingAHealthKitHealsAndHidesIt()
	{
		HealthKitScript kit = Ahead<HealthKitScript>(2);
		// From 50 the kit brings health to 75, and both the HUD text and the hidden kit follow.
		p.SetHealth(50);
		Press("E");
		Assert.Equal(75, p.health);
		Assert.Equal("75", HealthUI.instance.health.text);
		Assert.False(kit.gameObject.activeSelf);
	}

	[Fact]
	public void CarriesDropsAndThrowsLooseBodies()
	{
		Rigidbody box = Live(Body("Battery", new Vector3(0, 1.5f, 2), tag: "Battery"));
		box.mass = 3;
		Press("E");
		// While carried it is on layer 2 with mass under 1, within 0.2 of the point carryDist in
		// front of the camera; dropping restores mass 3 and layer 0.
		Run(0.5f);
		Assert.Equal(2, box.gameObject.layer);
		Assert.True(box.mass < 1 && Vector3.Distance(box.position, p.tCam.position + p.tCam.forward * p.carryDist) < 0.2f);

		Press("E");
		Assert.Equal(3, box.mass);
		Assert.Equal(0, box.gameObject.layer);
		PlayerLoop.Frame();
		// Picked up again after a frame; Fire1 then throws it forward at the joint's trigger at z
		// 8, mass back to 3, and within 3 s onEvent has fired.
		Press("E");

		GameObject joint = Make("Joint", new Vector3(0, 1.5f, 8));
		Add<BoxCollider>(joint, c => { c.isTrigger = true; c.size = new Vector3(4, 4, 1); });
		Add<AudioSource>(joint);
		Add<ParticleSystem>(Make("Spark", parent: Make("Clems", parent: joint)));
		bool fired = false;
		Live(Add<BatteryJointScript>(joint)).onEvent.AddListener(() => fired = true);
		Run(0.3f);
		Press("Fire1");
		Assert.Equal(3, box.mass);
		Run(3);
		Assert.True(fired);
	}

	[Fact]
	public void TakesDamageFromItsSidesAndDiesAtZero()
	{
		// A damage vector of (0, 0, -30) takes health from 100 to 70 and lights DamageUI panel 1
		// more than panel 0.
		p.Damage(new Vector3(0, 0, -30));
		Assert.Equal(70, p.health);
		Assert.Equal("70", HealthUI.instance.health.text);
		Assert.True(DamageUI.instance.cgs[1].alpha > DamageUI.instance.cgs[0].alpha);

		// A zero damage vector drops health to 0 and kills; the dead player no longer moves on
		// forward input.
		p.Damage(Vector3.zero);
		Assert.Equal(0, p.health);
		Assert.True(p.dead);
		Vector3 at = p.transform.position;
		Press("Vertical", 30);
		Assert.Equal(at, p.transform.position);
	}
}
