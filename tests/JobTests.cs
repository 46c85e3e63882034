/*
 * Plays the game through whole sessions and checks what the scenes show. Each test boots a scene
 * with Host.Boot, or uses StartFight to get straight into a fight. It then advances game time with
 * typed commands passed to Do, or with Until and PlayUntil, which poll a condition between
 * 0.05-second steps. Assertions read names found by Find, text, image fill and colour, audio clips
 * and volumes, and the children of the object pool. Through Play, every test begins with
 * Game.Build and the random seed fixed at 1, and any error or exception logged during the run
 * fails it on disposal.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, played through the example's scenes with typed commands.</summary>
public class JobTests : Play
{
    [Fact]
    public void BootOpensTheMenuBehindAFadeWithItsMusic()
    {
        Host.Boot("Boot");
        // Until returns the condition's last value, so this fails unless the menu panel appears
        // within one game second.
        Assert.True(Until(() => Find("MenuPanel") != null, 1));
        Assert.True(Image("FadePanel").color.a > 0.9f);
        // Right after the menu appears, the fade panel is still nearly opaque and two scenes are
        // loaded; one more second must clear the fade to alpha 0 (to three places) with the menu
        // music playing.
        Assert.Equal(2, UnityEngine.SceneManagement.SceneManager.sceneCount);
        Do("wait 1");
        Assert.Equal(0, Image("FadePanel").color.a, 3);
        Assert.Equal("MenuBGM", Sound("BGM").clip.name);
        Assert.True(Sound("BGM").isPlaying);
    }

    [Fact]
    public void MenuButtonsHoverOpenSettingsStartAndQuit()
    {
        Host.Boot("Boot");
        // The menu has to finish fading in before the hover and clicks are sent, so every test
        // that boots the menu waits a second first.
        Do("wait 1", "enter SettingButton");
        Assert.Equal("ButtonHover", Sound("FX").clip.name);
        Do("click SettingButton");
        Assert.NotNull(Find("SettingPanel"));
        Do("click ExitButton");
        // The exit click only sets Host.quit, so the flag is cleared and the same session goes on
        // to test the start button.
        Assert.True(Host.quit);
        Host.quit = false;
        // Start runs a fade: half a second in, the fade panel is nearly opaque again, and only
        // after the second half second has the ready panel replaced the menu.
        Do("click StartButton", "wait 0.5");
        Assert.True(Image("FadePanel").color.a > 0.9f);
        Do("wait 0.5");
        Assert.NotNull(Find("ReadyPanel"));
        Assert.Null(Find("MenuPanel"));
    }

    [Fact]
    public void SettingsSlidersShowAndSetTheVolumesInPercent()
    {
        Host.Boot("Boot");
        Do("wait 1", "click SettingButton");
        // Both volumes start full, at slider value 1.
        Assert.Equal(1, Find("BGMSlider").GetComponent<Slider>().value);
        // The FX volume is expected at 0.25, not 0.259: the value is cut down to a whole percent
        // (25.9 becomes 25), and the reopened panel's slider reads back that cut value.
        Do("set BGMSlider 0.5", "set FXSlider 0.259");
        Assert.Equal(0.5f, Sound("BGM").volume);
        Assert.Equal(0.25f, Sound("FX").volume, 4);
        // Closing and reopening the panel shows that the slider takes its value from the stored
        // volume, not from the slider's own last position.
        Do("click SettingCloseButton");
        Assert.Null(Find("SettingPanel"));
        Do("click SettingButton");
        Assert.Equal(0.25f, Find("FXSlider").GetComponent<Slider>().value, 4);
    }

    [Fact]
    public void ReadyScreenBrowsesWrappingAndStartsWithTheShownSkill()
    {
        Host.Boot("Boot");
        // The skills cycle Rocket, Dart, shield, FlashBall; Prev from Rocket (index 0) wraps to
        // FlashBall (index 3), and two Nexts go 3 → 0 → 1, landing on Dart.
        Do("wait 1", "click StartButton", "wait 1");
        Card card = Find("Card").GetComponent<Card>();
        Assert.Equal(("RocketIcon", "LV.1"), (card.imgIcon.sprite.name, card.levelText.text));
        Assert.StartsWith("Homes in", card.description.text);
        Do("click PrevButton");
        Assert.Equal("FlashBallIcon", card.imgIcon.sprite.name);
        Do("click NextButton", "click NextButton");
        Assert.Equal("DartIcon", card.imgIcon.sprite.name);
        // The skill bar's one item must carry the skill shown when the fight was started.
        Do("click ReadyStartButton", "wait 2");
        Assert.Null(Find("ReadyPanel"));
        Assert.Equal("DartIcon", Find("SkillItem(Clone)").GetComponent<SkillItem>().skillIcon.sprite.name);
    }

    [Fact]
    public void FightStartsWithMusicHudSkillBarAndEnemiesOneASecond()
    {
        StartFight();
        Assert.Equal("FightBGM", Sound("BGM").clip.name);
        // The round and enemy counters must show their first-round values.
        Assert.Equal(("第1/3轮", "敌人3/3"), (Text("RoundText"), Text("EnemyText")));
        var items = Find("SkillBarContent").GetComponentsInChildren<SkillItem>();
        Assert.Equal(("RocketIcon", 1), (items.Single().skillIcon.sprite.name, items.Single().currentLevel));
        // Positions of the spawn points, used to check where a new enemy comes out.
        var born = Find("BorinPoint").GetComponentsInChildren<ChildrenBornPoint>().Select(p => (Vector2)p.transform.position).ToList();
        // The first wait syncs to a spawn. After that spawn, 0.9 seconds pass with no new enemy,
        // and one appears within the next 0.1, so spawns come one a second.
        int count = Enemies().Count;
        Assert.True(Until(() => Enemies().Count > count, 1.1f));
        var before = Enemies();
        Do("wait 0.9");
        Assert.Equal(before.Count, Enemies().Count);
        Assert.True(Until(() => Enemies().Count > before.Count, 0.1f));
        // The enemy that was not there before must stand within 0.5 units of a spawn point.
        var fresh = Enemies().Except(before).Single();
        Assert.Contains(born, p => Vector2.Distance(p, fresh.transform.position) < 0.5f);
    }

    [Fact]
    public void MoveInputWalksAndTurnsThePlayer()
    {
        StartFight();
        var player = Find("Player");
        var animator = player.GetComponent<Animator>();
        // The player starts at the origin, so one second of moving right reaching x 2 (to one
        // decimal) means 2 units a second. Facing right flips the x scale negative.
        Do("move 1 0", "wait 1");
        Assert.Equal(2, player.transform.position.x, 1);
        Assert.True(player.transform.localScale.x < 0 && animator.GetBool("isRun") && !animator.GetBool("isIdle"));
        // Half a second left brings x back from 2 to 1 and turns the x scale positive again.
        Do("move -1 0", "wait 0.5");
        Assert.Equal(1, player.transform.position.x, 1);
        Assert.True(player.transform.localScale.x > 0);
        Do("move 0 0", "wait 0.1");
        Assert.True(animator.GetBool("isIdle") && !animator.GetBool("isRun"));
    }

    [Fact]
    public void EnemiesChaseTouchAttackAndCoolDown()
    {
        StartFight();
        // The enemy must close more than 5 units of its starting distance before it touches the
        // player.
        Assert.True(Until(() => Enemies().Count > 0, 2));
        var enemy = Enemies()[0];
        var player = Find("Player").transform;
        float start = Vector2.Distance(enemy.transform.position, player.position);
        Assert.True(Until(() => enemy.enemyControl.isTrigger2Player, 15));
        Assert.True(Vector2.Distance(enemy.transform.position, player.position) < start - 5);
        // One touch takes 4 HP, from 100 to 96, and leaves the enemy unable to attack.
        Assert.True(Until(() => Text("HPText") != "100/100", 3));
        Assert.Equal("96/100", Text("HPText"));
        Assert.False(enemy.canAttack);
        // After the hit the enemy goes back to chasing. It is still unable to attack a second
        // later but recovers within the next second, which bounds its cooldown.
        Assert.True(Until(() => enemy.currentStateType == EnemyStateType.Chase, 1));
        Do("wait 1");
        Assert.False(enemy.canAttack);
        Assert.True(Until(() => enemy.canAttack, 1));
    }

    [Fact]
    public void HurtShowsOnTheBarAndAtZeroTheGameIsOver()
    {
        StartFight();
        Assert.True(Until(() => Text("HPText") != "100/100", 20));
        // The HP bar's fill is HP over max HP: 96 / 100 = 0.96. With no defense, the hurt sound
        // plays.
        Assert.Equal(0.96f, Image("HPBar").fillAmount, 3);
        Assert.Equal(("Hurt", "0"), (Sound("FX").clip.name, Text("DefenseText")));
        // PlayUntil stands still and dismisses each skill pick unchosen, so the enemies wear the
        // player down to zero.
        Assert.True(PlayUntil(() => Find("GameOverPanel") != null, false));
        Assert.Equal(("0/100", 0f), (Text("HPText"), Image("HPBar").fillAmount));
        var progress = Find("GameProgressManager").GetComponent<GameProgressManager>();
        // Once the game is over, neither the surviving enemy list nor the enemy counter may change
        // over 8 seconds. Because GetComponentsInChildren skips inactive objects, no effect may
        // still be active under the pool.
        Do("wait 2");
        int alive = progress.SurvivalEnemyList.Count;
        string enemies = Text("EnemyText");
        Do("wait 8");
        Assert.Equal((alive, enemies), (progress.SurvivalEnemyList.Count, Text("EnemyText")));
        Assert.Empty(PoolTool.GetInstance().GetComponentsInChildren<EffectBase>());
    }

    [Theory]
    [InlineData(0, "NormalRocket", "RocketExplosion")]
    [InlineData(1, "NormalDart", "DartExplosion")]
    public void RocketAndDartHitTheNearestEnemyAndExplosionsGoBackToThePool(int next, string projectile, string explosion)
    {
        // With next 0 the fight starts with Rocket, with next 1 with Dart.
        StartFight(next);
        Assert.True(Until(() => Find(projectile + "(Clone)") != null, 15));
        var shot = Find(projectile + "(Clone)");
        GameObject blast = null;
        // The explosion found is kept by reference so its later return to the pool can still be
        // checked once it is inactive.
        Assert.True(Until(() => (blast = Find(explosion + "(Clone)")) != null, 3));
        // The hit must have hurt at least one enemy below its max HP.
        Assert.Contains(Enemies(), e => e.HP < e.maxHp);
        Assert.True(PlayUntil(() => !shot.activeSelf, false, 2));
        Assert.True(PlayUntil(() => !blast.activeSelf, false, 0.5f));
        // An entry at a count below 1 launches nothing, once the shots already out are gone.
        Find("SkillManager").GetComponent<SkillManager>().currentSkillbrary.SkillLibraryList[0].skillCount = -1;
        // The starting skill is the library's only entry, so setting its count below 1 stops all
        // launches.
        Do("wait 2");
        Assert.False(PlayUntil(() => Find(projectile + "(Clone)") != null, false, 2));
    }

    [Fact]
    public void FlashBallChainsFromEnemyToEnemyAsOftenAsItMay()
    {
        StartFight(3);
        // Each flight's targets in turn; a ball hits at most continuousTimes (3) times, then goes back.
        var flights = new Dictionary<FlashBall, List<GameObject>>();
        // Stops at 1500 frames of 1/60 second (25 seconds) or as soon as one flight with three
        // targets has ended.
        bool fullChainEnded = false;
        for (int frame = 0; frame < 1500 && !fullChainEnded; frame++)
        {
            // Clicking confirm every frame dismisses any skill pick so the fight keeps running.
            Do("click ConfirmButton");
            Host.Run(1 / 60f);
            foreach (Transform child in PoolTool.GetInstance().transform)
            {
                if (child.GetComponent<FlashBall>() is not FlashBall ball) continue;
                flights.TryGetValue(ball, out var seen);
                // An inactive ball has ended its flight. Its list is dropped so that the pooled
                // ball's next launch starts a fresh one. A ball never seen active has no list, and
                // seen?.Count == 3 is then false.
                if (!ball.gameObject.activeSelf)
                {
                    fullChainEnded |= seen?.Count == 3;
                    flights.Remove(ball);
                    continue;
                }
                if (seen == null) flights[ball] = seen = new List<GameObject>();
                var target = ball.GetTargetObj();
                // A target held over several frames is recorded once, as a new entry only when it
                // differs from the last one.
                if (target != null && (seen.Count == 0 || seen[^1] != target)) seen.Add(target);
                Assert.True(seen.Count <= 3);
            }
        }
        Assert.True(fullChainEnded);
    }

    [Fact]
    public void ShieldFollowsThePlayerAndAddsDefenseUntilItBreaks()
    {
        StartFight(2);
        // The shield gives 5 defense when it is cast.
        Assert.True(Until(() => Text("DefenseText") != "0", 15));
        Assert.Equal("5", Text("DefenseText"));
        var shield = Find("NormalShield(Clone)").transform;
        Do("move 1 0", "wait 0.1");
        // After the player moves, the shield must sit within 0.05 units of half a unit above it.
        Assert.True(Vector2.Distance(Find("Player").transform.position + Vector3.up * 0.5f, shield.position) < 0.05f);
        Do("move 0 0");
        // 20 damage against 5 defense: the defense soaks 5 and HP drops by 15, from 100 to 85. The
        // shield's hit sound plays and the shield breaks.
        Game.I("PlayerTakeDamage").RaisEvent(20, this);
        Assert.Equal(("0", "85/100", "ShieldHit"), (Text("DefenseText"), Text("HPText"), Sound("FX").clip.name));
        Assert.False(shield.gameObject.activeSelf);
        // An entry at a count below 1 casts no shield.
        Find("SkillManager").GetComponent<SkillManager>().currentSkillbrary.SkillLibraryList[0].skillCount = -1;
        // With the count below 1, no shield may restore any defense within 3 seconds.
        Assert.False(PlayUntil(() => Text("DefenseText") != "0", false, 3));
    }

    [Fact]
    public void EnemyHealthBarFollowsHpAndADeadEnemyLeavesAndGivesExperience()
    {
        StartFight();
        var experience = new List<int>();
        // Records every value the player's experience takes, to check the reward after the kill.
        Game.Var("PlayerExperience").ValueChangedEvent.OnEventRaised += experience.Add;
        Assert.True(Until(() => Enemies().Any(e => e.HP < e.maxHp), 15));
        var enemy = Enemies().First(e => e.HP < e.maxHp);
        // The enemy's health bar fill is its HP over max HP, to three places.
        Assert.Equal((float)enemy.HP / enemy.maxHp, enemy.GetComponent<EnemyHealthBar>().hpImg.fillAmount, 3);
        Assert.True(Until(() => enemy.isDead, 10));
        // The dead enemy's collider is off at once, it leaves the field within a second, the enemy
        // counter drops by one, and experience reaches 10 at some change.
        Assert.False(enemy.enemyControl.enemyCollider.enabled);
        Assert.True(PlayUntil(() => !enemy.gameObject.activeSelf, false, 1));
        Assert.Equal("敌人2/3", Text("EnemyText"));
        Assert.Contains(10, experience);
    }

    [Fact]
    public void LevelUpPausesAndThePickedCardAddsOrRaisesASkill()
    {
        StartFight();
        Assert.True(Until(() => Find("PickCardPanel") != null, 20));
        // Levelling up opens the card panel, shows LV.2 and pauses time at scale 0.
        Assert.Equal(("LV.2", 0f), (Text("LevelText"), Time.timeScale));
        var cards = new[] { "Card1", "Card2", "Card3" }.Select(n => Find(n).GetComponent<Card>()).ToList();
        Assert.Equal(3, cards.Select(c => c.skillDataSO).Distinct().Count());
        // Each card offers the level its skill would reach: LV.2 for the Rocket already owned,
        // LV.1 for any other.
        Assert.All(cards, c => Assert.Equal(c.skillDataSO.skillName == "Rocket" ? "LV.2" : "LV.1", c.levelText.text));
        Do("enter Card1", "wait 0.5");
        Assert.Equal(1.2f, cards[0].transform.localScale.x, 2);
        // Hovering scales a card to 1.2 and leaving brings it back to 1. The clicked card's
        // background red rises to 1.4 while the others sit at 0.5.
        Do("exit Card1", "wait 0.5", "click Card2");
        Assert.Equal(1, cards[0].transform.localScale.x, 2);
        Assert.Equal((0.5f, 1.4f, 0.5f), (cards[0].imgBG.color.r, cards[1].imgBG.color.r, cards[2].imgBG.color.r));
        string picked = cards[1].skillDataSO.skillName;
        Do("click ConfirmButton");
        Assert.Null(Find("PickCardPanel"));
        Assert.Equal(1f, Time.timeScale);
        var library = Find("SkillManager").GetComponent<SkillManager>().currentSkillbrary.SkillLibraryList;
        var items = Find("SkillBarContent").GetComponentsInChildren<SkillItem>();
        // Picking Rocket raises its level without adding an item; any other pick adds a second
        // item. Either way, the library counts sum to 2.
        Assert.Equal(picked == "Rocket" ? 1 : 2, items.Length);
        Assert.Equal(2, library.Sum(e => e.skillCount));
        Assert.True(Until(() => Find("PickCardPanel") != null, 30));
        // Confirming with no card chosen changes no skill but still closes the panel and resumes
        // time.
        Do("click ConfirmButton");
        Assert.Equal(2, library.Sum(e => e.skillCount));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void RoundsFollowOneAnotherAndTheLastOneWins()
    {
        StartFight();
        var rounds = new List<string>();
        var leftAtRoundEnd = new List<int>();
        int left = -1;
        // Keeps the latest remaining-enemy count, and records it each time the round changes. A -1
        // would mean a round changed before any count was sent.
        Game.I("EnemySubCount").OnEventRaised += n => left = n;
        Game.Var("Round").ValueChangedEvent.OnEventRaised += _ => leftAtRoundEnd.Add(left);
        // Every skill pick takes Card1. The rounds' labels are gathered in the order they first
        // show, until the win panel appears.
        Assert.True(PlayUntil(() =>
        {
            if (!rounds.Contains(Text("RoundText"))) rounds.Add(Text("RoundText"));
            return Find("GameWinPanel") != null;
        }, true));
        Assert.Equal(new[] { "第1/3轮", "第2/3轮", "第3/3轮" }, rounds.Take(3));
        Assert.Equal(new[] { 0, 0, 0 }, leftAtRoundEnd);
        Assert.Null(Find("GameOverPanel"));
        var library = Find("SkillManager").GetComponent<SkillManager>().currentSkillbrary.SkillLibraryList;
        var bar = Find("SkillBarContent").GetComponentsInChildren<SkillItem>();
        // Each skill bar item's level text matches its library entry's count, in the same order.
        Assert.Equal(library.Select(e => $"LV.{e.skillCount}"), bar.Select(item => item.leveltext.text));
    }

    [Fact]
    public void BackToTheMenuAfterALossAndANewGamePlaysOn()
    {
        StartFight();
        Assert.True(PlayUntil(() => Find("GameOverPanel") != null, false));
        // The menu button after a loss returns to the menu within 1.5 seconds, with no enemy left
        // out of the pool.
        Do("click GameOverMenuButton", "wait 1.5");
        Assert.NotNull(Find("MenuPanel"));
        Assert.Null(Find("GameOverPanel"));
        Assert.Empty(Enemies());
        Do("click StartButton", "wait 1", "click ReadyStartButton", "wait 2");
        Assert.Equal(("第1/3轮", "100/100"), (Text("RoundText"), Text("HPText")));
        // Enemies back from the last game come out armed and touching nothing, round after round.
        var seen = new HashSet<EnemyBase>();
        // seen.Add used as the filter checks each enemy only once, on first sighting. The loop
        // ends at the second distinct MiddleMaster, by which time round 2 must have begun and the
        // player must have been hurt.
        Assert.True(PlayUntil(() =>
        {
            foreach (var e in Enemies().Where(seen.Add)) Assert.True(e.canAttack && !e.enemyControl.isTrigger2Player);
            return seen.Count(e => e.objName == "MiddleMaster") == 2;
        }, true, 90));
        Assert.Equal("第2/3轮", Text("RoundText"));
        Assert.NotEqual("100/100", Text("HPText"));
    }

    [Fact]
    public void DropdownSampleShowsBothValuesOrAsksForAChoice()
    {
        Host.Boot("DropdownSample");
        Do("click ShowButton");
        // Show asks for a choice until both dropdowns are set. The text then lists Dropdown's
        // value (1) before the placeholder dropdown's (0).
        Assert.Equal("Error: Please make a selection", Text("Text"));
        Do("set PlaceholderDropdown 0", "set Dropdown 1", "click ShowButton");
        Assert.Equal("Selected values:\n1 - 0", Text("Text"));
    }
}
