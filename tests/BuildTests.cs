// The game's own classes that need no frames: a shield's damage, the weapon switch, quest counts
// and a float reference.
using UnityEngine;
using Xunit;

public class BuildTests : Scene
{
    [Fact]
    public void ShieldTakesDamageDirectly()
    {
        // 50 less a damage of 20 leaves 30.
        ShieldStats shield = World.Node("Shield").AddComponent<ShieldStats>();
        shield.currentHP = 50;
        shield.Damage(20);
        Assert.Equal(30, shield.currentHP);
    }

    [Fact]
    public void WeaponSwitchMakesTheActiveClassCurrentAndShowsOnlyItsModel()
    {
        GameObject player = Player();
        // Choosing weapon 2 and switching must make the bow current, show only its model and hide
        // those of weapons 0 and 1. The animator's controller must become the bow's.
        player.GetComponent<PlayerController>().activeWeapon = 2;
        PlayerCombat combat = player.GetComponent<PlayerCombat>();
        combat.weaponSwitch();
        Assert.Equal(Weapon.WeaponType.bow, combat.currentWeapon.weaponType);
        Assert.True(combat.currentWeapon.weaponModels.activeSelf);
        Assert.False(combat.weapons[0].weaponModels.activeSelf);
        Assert.False(combat.weapons[1].weaponModels.activeSelf);
        Assert.Equal(combat.currentWeapon.weaponAnimations, player.GetComponent<Animator>().runtimeAnimatorController);
    }

    [Fact]
    public void QuestManagerCountsPerObjective()
    {
        // The static QuestManager.questManager is used right after AddComponent, so it must be set
        // up as the component is added. Counts add per key: 1 + 2 gives 3 for goblins.
        QuestManager quests = World.Node("QuestManager").AddComponent<QuestManager>();
        QuestManager.questManager.AddQuestItem("Kill goblins.", 1);
        QuestManager.questManager.AddQuestItem("Kill goblins.", 2);
        QuestManager.questManager.AddQuestItem("Kill spiders.", 1);
        Assert.Equal(3, quests.questItems["Kill goblins."]);
        Assert.Equal(1, quests.questItems["Kill spiders."]);
    }

    [Fact]
    public void FloatReferenceGivesTheConstantOrTheSharedVariable()
    {
        FloatReference reference = ScriptableObject.CreateInstance<FloatReference>();
        reference.constantValue = 3;
        reference.Variable = ScriptableObject.CreateInstance<Variables>();
        reference.Variable.float_Value = 7;
        // Before useConstant is set false, Value must give the constant 3; afterwards it gives the
        // variable's 7.
        Assert.Equal(3, reference.Value);
        reference.useConstant = false;
        Assert.Equal(7, reference.Value);
    }
}
