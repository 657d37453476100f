/*
 * Plays whole matches through the Play helpers and checks what the match scene does: loading, the
 * intro, spawning, movement, ability cores, the Air, Earth, Fire, Fists and Block abilities,
 * damage, teleporters and moving scenery. Nearly every test starts with Play.Match, which finds a
 * game, types a name, presses Ready and runs frames until the spawn group reports done, then
 * returns the local player. Time passes only through Play.Seconds, which steps 1/60-second frames,
 * so waits are counts of frames rather than real time. Extra players come from Play.Target, which
 * leaves the local player instance unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests
{
    [Fact]
    public void LoadingAddsTheStagesFadesOutAndSwitchesToTheFirstStage()
    {
        Play.Match();
        Assert.NotNull(GameObject.Find("Teleporter3"));
        // Both loading overlays must be fully transparent once the spawn group is done, so the
        // fade-out has finished before Match returns.
        Assert.Equal(0, Play.Get<LoadingUI>("LoadingUI").background.color.a);
        Assert.Equal(0, Play.Get<LoadingUI>("LoadingUI").indicator.color.a);
        Assert.Equal("Camera1", Game.instance.currentCamera.name);
        Assert.True(Game.instance.currentCamera.activeSelf);
        // The loading camera must be off and the first stage camera on, so only one of them
        // renders.
        Assert.False(Game.instance.loadingCamera.activeSelf);
    }

    [Fact]
    public void IntroSettlesTheArenaThenShowsTeleporterAndCore()
    {
        Play.Match();
        Transform arena = GameObject.Find("Arena").transform;
        Assert.Equal(Vector3.zero, arena.position);
        // The third argument is a precision of 3 decimal places, so the yaw must round to 0.000.
        Assert.Equal(0, arena.rotation.eulerAngles.y, 3);
        Assert.Equal(1, Play.Get<MeshRenderer>("Teleporter1").sharedMaterial.GetFloat("_Alpha"));
        Assert.Equal(Vector3.one / 3, GameObject.Find("AbilityCore1").transform.localScale);
        Assert.NotNull(GameObject.Find("Foam1"));
    }

    [Fact]
    public void SpawningRaisesThePlayerOnAPillarWithFists()
    {
        Player player = Play.Match();
        // The local player is expected to stand at (3, 1, 0) once spawning is done, above the
        // pillar checked below.
        Assert.Equal(new Vector3(3, 1, 0), player.transform.position);
        Assert.True(player.transform.Find("Fists").gameObject.activeSelf);
        GameObject pillar = GameObject.Find("SpawnPillar(Clone)");
        Assert.Equal(-0.95f, pillar.transform.position.y, 3);
        Assert.Equal(0.2f, pillar.GetComponent<MeshRenderer>().material.color.r, 3);
    }

    [Fact]
    public void AxesMoveThePlayerTheMouseTurnsHimAndBlockedMovementHoldsHim()
    {
        Player player = Play.Match();
        Vector3 start = player.transform.position;
        Play.Run("axis Horizontal 1");
        Play.Seconds(0.5f);
        Play.Run("axis Horizontal 0");
        Play.Seconds(0.5f);
        // The axis is held for about 30 frames and released for about 30 more, so the player must
        // cover more than one unit in that second.
        Assert.True(player.transform.position.x > start.x + 1);

        Play.AimForward(player);
        // A z component above 0.99 of his facing means he is within about 8 degrees of world
        // forward after AimForward.
        Assert.True((player.transform.rotation * Vector3.forward).z > 0.99f);

        player.GetComponent<PlayerMovement>().blockMovement = true;
        start = player.transform.position;
        Play.Run("axis Vertical 1");
        Play.Seconds(0.5f);
        // The Vertical axis stays at 1 here, so the position stays unchanged only because
        // blockMovement holds him.
        Assert.Equal(start, player.transform.position);
    }

    [Fact]
    public void WalkingIntoACoreGivesItsAbilityAndOpensItsContainer()
    {
        Player player = Play.Match();
        AbilityCore core = Play.Get<AbilityCore>("AbilityCore1");
        // Takes the container's third child and records its distance and direction from the
        // container's origin before the player touches the core.
        Transform part = GameObject.Find("AbilityContainer1").transform.GetChild(2);
        float closed = part.localPosition.magnitude;
        Vector3 radial = part.localPosition.normalized;
        player.transform.position = core.transform.position;
        // Placing the player on the core's position is what triggers the pickup; one second gives
        // the container time to open.
        Play.Seconds(1);
        // The child must keep its direction within 0.01, so the container opens outward along the
        // same radial line instead of swinging sideways.
        Assert.True((part.localPosition.normalized - radial).magnitude < 0.01f);
        Assert.True(player.transform.Find("Earth").gameObject.activeSelf);
        Assert.False(player.transform.Find("Air").gameObject.activeSelf);
        // A taken core shrinks to zero scale, while an untouched core keeps 1/3 scale, as the
        // intro test checks.
        Assert.Equal(Vector3.zero, core.transform.localScale);
        Assert.True(part.localPosition.magnitude > closed);
    }

    [Fact]
    public void CoreIgnoresPlayersUntilItsCooldownHasRun()
    {
        Player player = Play.Match();
        Transform earth = GameObject.Find("AbilityCore1").transform;
        Transform air = GameObject.Find("AbilityCore2").transform;
        player.transform.position = earth.position;
        Play.Seconds(0.5f);
        // Earth is taken first, then Air half a second later.
        player.transform.position = air.position;
        Play.Seconds(0.5f);
        // Standing on the Earth core again within its cooldown must not swap Air back out.
        player.transform.position = earth.position;
        Play.Seconds(0.5f);
        Assert.True(player.transform.Find("Air").gameObject.activeSelf);
        // Three units along z from the core is off it, so the 15 seconds pass with no pickup while
        // the core grows back to 1/3 scale.
        player.transform.position = earth.position + new Vector3(0, 0, 3);
        Play.Seconds(15);
        Assert.Equal(Vector3.one / 3, earth.localScale);
        player.transform.position = earth.position;
        Play.Seconds(0.2f);
        Assert.True(player.transform.Find("Earth").gameObject.activeSelf);
        Assert.False(player.transform.Find("Air").gameObject.activeSelf);
    }

    [Fact]
    public void AirHurtsThePlayersItsBodyTouches()
    {
        Player player = Play.Match();
        // The target stands 1.5 units to the right of the player, close enough for the Air body to
        // reach.
        Player target = Play.Target(player.transform.position + new Vector3(1.5f, 0, 0));
        player.transform.Find("Air").gameObject.SetActive(true);
        Play.Seconds(0.1f);
        Play.Run("key Mouse1");
        Play.Seconds(1);
        Assert.True(target.health < 100);
        // The Air body must not hurt its own wielder.
        Assert.Equal(100, player.health);

        // Out and back in within one damage step: still one hit a step.
        Assert.True(Play.DamageAfterSteppingOutAndIn(target) < 11.5f);

        // Another ability mid-attack, then Air again: it attacks once more.
        Transform air = player.transform.Find("Air");
        // Deactivating and reactivating the Air object resets the ability as switching to another
        // one does, while Mouse1 is still held from the first attack.
        air.gameObject.SetActive(false);
        air.gameObject.SetActive(true);
        // Mouse1 is released and pressed again so the next attack starts from a fresh press.
        Play.Run("release Mouse1");
        Play.Seconds(0.1f);
        Play.Run("key Mouse1");
        Play.Seconds(0.2f);
        Assert.True(air.Find("Weapon").gameObject.activeSelf);
    }

    [Fact]
    public void EarthRaisesAWallAndEachBrickHurtsOnce()
    {
        Player player = Play.Match();
        Transform core = GameObject.Find("AbilityCore1").transform;
        // The target stands four units along z from the Earth core, in front of where the player
        // will face after AimForward.
        Player target = Play.Target(core.position + new Vector3(0, 0, 4));
        player.transform.position = core.position;
        Play.AimForward(player);
        // The player gets Earth by standing on its core, and the 2.5 seconds cover the AimForward
        // second and the pickup.
        Play.Seconds(2.5f);
        // A full volley of one-second shots outlasts EarthBody's three-second timer; the wall keeps its bricks.
        Earth earth = player.transform.Find("Earth").GetComponent<Earth>();
        earth.shotCooldown = 1;
        Play.Run("key Mouse1");
        Play.Seconds(0.3f);
        // Movement is blocked while the wall is being raised.
        Assert.True(player.GetComponent<PlayerMovement>().blockMovement);
        Play.Seconds(6);
        Play.Run("release Mouse1");
        // Over the six-second volley the target loses exactly 30 health, while the caster loses
        // none.
        Assert.Equal(70, target.health);
        Assert.Equal(100, player.health);
        // Releasing Mouse1 lifts the movement block.
        Assert.False(player.GetComponent<PlayerMovement>().blockMovement);
        // Each entry in bodies must still evaluate to true once the volley is over.
        Assert.All(earth.bodies, body => Assert.True(body));
    }

    [Fact]
    public void FireBurnsWhatItTouchesAndItsJetHoldsThePlayer()
    {
        Player player = Play.Match();
        // The target stands one unit to the right, within reach of the Fire body with no button
        // pressed.
        Player target = Play.Target(player.transform.position + new Vector3(1, 0, 0));
        Transform fire = player.transform.Find("Fire");
        fire.gameObject.SetActive(true);
        Play.Seconds(0.5f);
        Assert.True(target.health < 100);
        // Stepping the target out for one frame and back in must not add an extra hit within the
        // following second.
        Assert.True(Play.DamageAfterSteppingOutAndIn(target) < 11.5f);

        Play.Run("key Mouse1");
        Play.Seconds(0.5f);
        Assert.True(fire.Find("Weapon").gameObject.activeSelf);
        // The jet's particles leave at speed 5 while it fires, and the jet holds the player in
        // place.
        Assert.Equal(5, fire.Find("Weapon").Find("Particle System").GetComponent<ParticleSystem>().startSpeed, 3);
        Assert.True(player.GetComponent<PlayerMovement>().blockMovement);
        Play.Run("release Mouse1");
        Play.Seconds(0.1f);
        Play.Run("key Mouse1");
        // A press 0.1 seconds after releasing falls within the jet's cooldown, so it fires nothing
        // and the player stays free.
        Play.Seconds(0.1f);
        Assert.False(player.GetComponent<PlayerMovement>().blockMovement);
        Play.Run("release Mouse1");
        Play.Seconds(2);
        // Two seconds after release the jet is gone and movement is still free.
        Assert.False(fire.Find("Weapon").gameObject.activeSelf);
        Assert.False(player.GetComponent<PlayerMovement>().blockMovement);

        // The trigger held until the jet runs out, then let go: after the cooldown the next pull fires.
        Play.Run("axis Right Trigger 1");
        Play.Seconds(3.6f);
        Play.Run("axis Right Trigger 0");
        // The 1.6 seconds released are expected to cover the cooldown that follows the jet running
        // out.
        Play.Seconds(1.6f);
        Play.Run("axis Right Trigger 1");
        Play.Seconds(0.1f);
        Assert.True(fire.Find("Weapon").gameObject.activeSelf);
        Play.Run("axis Right Trigger 0");
    }

    [Fact]
    public void FistsPunchInTurnWhileTheButtonIsHeld()
    {
        Player player = Play.Match();
        Fists fists = player.transform.Find("Fists").GetComponent<Fists>();
        // Records which fist is due next, so the test can check that the other one follows.
        bool right = fists.right;
        Play.Run("key Mouse0");
        Play.Seconds(0.1f);
        Assert.True(fists.punching);
        // The fist that was due must be the one shown by the first punch.
        Assert.True(fists.transform.Find(right ? "Right" : "Left").gameObject.activeSelf);
        Play.Seconds(0.1f);
        // After another 0.1 seconds with the button held, the turn has passed to the other fist.
        Assert.NotEqual(right, fists.right);
        Play.Run("release Mouse0");
        Play.Seconds(1);
        // One second after release, neither fist is showing and punching is off.
        Assert.False(fists.transform.Find("Left").gameObject.activeSelf);
        Assert.False(fists.transform.Find("Right").gameObject.activeSelf);
        Assert.False(fists.punching);
    }

    [Fact]
    public void BlockTakesOffDamageWhileItsShieldLasts()
    {
        Player player = Play.Match();
        Player remote = Play.Target(player.transform.position + new Vector3(0, 0, 5));
        // Giving the copy an owner id one above the local player's makes it a remote player, so it
        // must ignore the local trigger input.
        remote.photonView.ownerId = PhotonNetwork.player.ID + 1;
        Play.Run("axis Left Trigger 1");
        Play.Seconds(0.1f);
        Assert.True(player.transform.Find("Block").Find("Weapon").gameObject.activeSelf);
        Assert.False(remote.transform.Find("Block").Find("Weapon").gameObject.activeSelf);
        Play.Run("axis Left Trigger 0");
        // The 2.5 seconds after release are waited out so the next activation through Space is not
        // refused.
        Play.Seconds(2.5f);

        Play.Run("key Space");
        Play.Seconds(0.1f);
        Assert.True(player.transform.Find("Block").Find("Weapon").gameObject.activeSelf);
        player.Damage(10);
        // Health above 98 after 10 damage means the shield absorbs more than 8 of the 10 points.
        Assert.True(player.health > 98);
        Play.Seconds(1.5f);
        Assert.Equal(0, player.damageReduction);
        player.Damage(10);
        // After 1.5 seconds the reduction is 0, so the same 10 damage takes health from about 98
        // to below 90.5.
        Assert.True(player.health < 90.5f);
    }

    [Fact]
    public void DamageShrinksTheInnerRing()
    {
        Player player = Play.Match();
        player.Damage(50);
        Play.Seconds(0.1f);
        // Damage applies immediately, and 50 from 100 leaves 50.
        Assert.Equal(50, player.health);
        // The inner ring's x scale follows health; at 50 health it is expected to be 4.75.
        Assert.Equal(4.75f, player.transform.Find("UI").Find("Inner").localScale.x, 3);
    }

    [Fact]
    public void TeleportersLeadThroughTheStagesWhoseCoresTheLocalPlayerPicksUp()
    {
        Player player = Play.Match();
        Transform target = GameObject.Find("Teleporter2").transform;
        player.transform.position = GameObject.Find("Teleporter1").transform.position;
        // Standing on Teleporter1 carries the player to Teleporter2's position and switches to the
        // second stage camera.
        Play.Seconds(0.5f);
        Assert.Equal(target.position, player.transform.position);
        Assert.Equal("Camera2", Game.instance.currentCamera.name);
        // Right after teleporting, the player cannot teleport again, so arriving on Teleporter2
        // does not send him straight on.
        Assert.False(player.canTeleport);

        player.transform.position = target.position + new Vector3(12, 0, 0);
        // Moving 12 units along x from the arrival point lets him teleport again and gives him Air
        // from this stage.
        Play.Seconds(0.5f);
        Assert.True(player.canTeleport);
        Assert.True(player.transform.Find("Air").gameObject.activeSelf);

        player.transform.position = target.position;
        // With teleporting allowed again, Teleporter2 leads to the third stage and its camera.
        Play.Seconds(0.5f);
        Assert.Equal("Camera3", Game.instance.currentCamera.name);
        player.transform.position += new Vector3(12, 0, 0);
        Play.Seconds(0.5f);
        Assert.True(player.transform.Find("Fire").gameObject.activeSelf);

        // Target keeps the local player instance, so this second player is not local and its
        // teleports must not move the camera.
        Player other = Play.Target(new Vector3(0, 1, 20));
        other.transform.position = GameObject.Find("TeleporterRandom").transform.position;
        Play.Seconds(0.5f);
        // TeleporterRandom sends a player to one of three x positions, which are 100 units apart.
        Assert.Contains(other.transform.position.x, new[] { -6f, 94f, 194f });
        Assert.Equal("Camera3", Game.instance.currentCamera.name);
    }

    [Fact]
    public void SceneryKeepsMoving()
    {
        Play.Match();
        Transform blades = Play.Get<Windmill>("Windmill").blades.transform;
        Quaternion turned = blades.rotation;
        Transform structure = GameObject.Find("EarthStructure").transform;
        float y = structure.position.y;
        Material lava = Play.Get<MeshRenderer>("LavaBox").material;
        float emission = lava.GetFloat("_EmissiveStrength");
        Transform stars = GameObject.Find("Stars").transform;
        Vector3 starScale = stars.GetChild(0).localScale;
        // Each scenery value is read before and after 0.5 seconds, about 30 frames, and every one
        // of them must have changed.
        Play.Seconds(0.5f);
        Assert.NotEqual(turned.eulerAngles, blades.rotation.eulerAngles);
        Assert.NotEqual(y, structure.position.y);
        Assert.NotEqual(emission, lava.GetFloat("_EmissiveStrength"));
        // The star group keeps exactly five children while their scale changes.
        Assert.Equal(5, stars.childCount);
        Assert.NotEqual(starScale, stars.GetChild(0).localScale);
    }
}
