/*
 * Drives a level's scoring goals by firing guest, player and interactable events straight through
 * the event manager singletons, then stepping the engine so the targets are judged and read back.
 * A helper builds a day with the HUD and the configured goals and runs its first frame, so the
 * goals exist before any event arrives. Goal helpers fill in the completion rule, the amount and
 * the placeholder texts that the score screen fills in later. The tests cover clamping of HUD
 * satisfaction, counting of each target type, goals that fail for good or wait for the day's end,
 * goals that flip back and forth, and the score screen's display and saved level statistics.
 */
using System;
using System.Collections.Generic;
using com.cyvitro.lifeguard.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Guest.State;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools;
using PoolPartyPanic.Assets.Scripts.Player.PlayerAlarmTools;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.UI;
using PoolPartyPanic.Assets.Scripts.UI.ScoreScreenScripts;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Stat = PoolPartyPanic.Assets.Scripts.Manager.LevelProgressManager.LevelStatistic;

namespace Scripts.Tests
{
    public class ScoreTests : World
    {
        /// <summary>
        /// Read through Instance on each use rather than cached, so they follow the singleton reset
        /// World does before each test.
        /// </summary>
        private static GuestEventManager Guests => MonoSingleton<GuestEventManager>.Instance;
        private static PlayerEventManager Players => MonoSingleton<PlayerEventManager>.Instance;

        /// <summary>A level with the HUD and the given goals, after its first frame (the goals are built).</summary>
        private static SceneConfig Day(int seconds, Action<ScoreConfig> goals, int level = 1)
        {
            // Made before the scene so the HUD is already there when the level's first frame runs.
            new GameObject("HUD").AddComponent<HudScreen>();
            var config = Level.Scene(c =>
            {
                c.LevelNumber = level;
                c.DayConfig.GameplayDurationInSeconds = seconds;
                goals(c.ScoreConfig);
            });
            // One 20 ms frame builds and first judges the goals. Without it, tests would read
            // targets that were never judged, such as the HAVE_LESS_THAN goal the counting test
            // expects already completed at 0.
            Engine.Step(0.02f);
            return config;
        }

        private static BaseTarget Goal(BaseTarget goal, TargetCompletionType type, float amount)
        {
            goal.TargetCompletionType = type;
            goal.Amount = amount;
            // Both texts use the {current} and {amount} placeholders. The score screen test
            // expects them filled in, for example "done 1/1" for one towel use against an amount
            // of 1.
            goal.TargetCompletedText = "done {current}/{amount}";
            goal.TargetFailedText = "failed {current}/{amount}";
            return goal;
        }

        /// <summary>
        /// Overload for the three numbered goals: it sets which statistic the Target wrapper
        /// counts, then configures its TargetDetails, which is the object the tests read back.
        /// </summary>
        private static BaseTarget Goal(Target target, TargetType type, TargetCompletionType completion, float amount)
        {
            target.TargetType = type;
            return Goal(target.TargetDetails, completion, amount);
        }

        /// <summary>
        /// One towel use followed by guestsHit slaps. The tests count each whip and its slaps as
        /// one swing, so Whip(0) is a miss that lowers towel accuracy.
        /// </summary>
        private static void Whip(int guestsHit)
        {
            Players.FirePlayerUsesActionToolEvent(null, new GameObject("Towel").AddComponent<Towel>());
            for (int i = 0; i < guestsHit; i++) Guests.FireGuestGetSlappedEvent(null, null);
        }

        [Fact]
        public void TheHudStartsAtHalfAndAddsEverySatisfactionWithinZeroAndOne()
        {
            var hud = new GameObject("HUD").AddComponent<HudScreen>();
            Assert.Same(hud, MonoSingleton<HudManager>.Instance.Hud);
            Assert.Equal(0.5f, hud.GuestSatisfaction);
            // The HUD adds each delta and keeps the result within 0 to 1. 0.5 + 0.2 − 0.05 gives
            // 0.65. Three more +0.2 would reach 1.25 but stop at 1. Six −0.2 from 1 would reach
            // −0.2 but stop at 0.
            Guests.FireGuestGetsSatisfiedEvent(null, 0.2f);
            Guests.FireGuestGetsSatisfiedEvent(null, -0.05f);
            Assert.Equal(0.65f, hud.GuestSatisfaction, 4);
            for (int i = 0; i < 3; i++) Guests.FireGuestGetsSatisfiedEvent(null, 0.2f);
            Assert.Equal(1f, hud.GuestSatisfaction);
            for (int i = 0; i < 6; i++) Guests.FireGuestGetsSatisfiedEvent(null, -0.2f);
            Assert.Equal(0f, hud.GuestSatisfaction);
        }

        [Theory]
        [InlineData(TargetType.TOWEL_TIMES_USED, 4)]
        [InlineData(TargetType.TOWEL_GUESTS_HIT_TOTAL, 3)]
        [InlineData(TargetType.TOWEL_GUESTS_HIT_IN_A_SINGLE_WHIP, 2)]
        [InlineData(TargetType.TOWEL_ACCURACY, 50)]
        [InlineData(TargetType.WHISTLE_TIMES_USED, 2)]
        [InlineData(TargetType.WHISTLE_GUESTS_FOLLOWED_IN_SINGLE_WHISTLE, 3)]
        [InlineData(TargetType.WHISTLE_GUESTS_FOLLOWED_TOTAL, 4)]
        [InlineData(TargetType.POOL_MAX_TEMPERATURE, 35)]
        [InlineData(TargetType.POOL_TEMPERATURE_AT_END_OF_LEVEL, 32)]
        [InlineData(TargetType.SLIDE_TIMES_USED, 2)]
        [InlineData(TargetType.PARASOL_TIMES_OPENED, 1)]
        public void EachTargetCountsItsEventsAndIsJudgedEveryFrame(TargetType type, float expected)
        {
            // One shared script of events feeds every target type. Each InlineData amount is what
            // that type should count from it, used as an inclusive minimum, so the goal completes
            // exactly when the count reaches it.
            var completed = new List<BaseTarget>();
            MonoSingleton<TargetEventManager>.Instance.TargetCompletedEvent += completed.Add;
            var config = Day(100, s => Goal(s.Target1, type, TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT, expected));
            var target = config.ScoreConfig.Target1.TargetDetails;
            Assert.False(target.Completed);

            // Whips hitting 2, 0, 1 and 0 guests give 4 uses, 3 guests hit in total, at most 2 in
            // one whip, and 2 of 4 whips landing, which is 50 accuracy.
            Whip(2); Whip(0); Whip(1); Whip(0);
            var whistle = new GameObject("Whistle").AddComponent<Whistle>();
            // Two whistles luring 3 and then 1 guest give 2 uses, a best of 3 in one whistle and 4
            // in total.
            foreach (var lured in new[] { 3, 1 })
            {
                Players.FirePlayerUsesAlarmToolEvent(null, whistle);
                for (int i = 0; i < lured; i++) Guests.FireGuestGetsLuredEvent(null, null);
            }
            // From 30, 35 and 32 the maximum is 35, and the temperature at the end is the last
            // one, 32.
            foreach (var t in new[] { 30f, 35f, 32f }) MonoSingleton<InteractableEventManager>.Instance.FirePoolTemperatureChangedEvent(t);
            // Guests switch into UsingSlide twice; the slide goal expects a count of 2.
            foreach (var s in new[] { GuestStates.UsingSlide, GuestStates.Walking, GuestStates.UsingSlide }) Guests.FireGuestSwitchStateEvent(null, s);
            Players.FirePlayerUsesInteractableEvent(null, new GameObject("Parasol").AddComponent<Parasol>());
            Players.FirePlayerUsesInteractableEvent(null, new GameObject("Slide").AddComponent<Slide>());
            // Targets are judged on a frame, so one step is needed before CurrentValue and
            // Completed are read.
            Engine.Step(0.02f);

            Assert.Equal(expected, target.CurrentValue);
            Assert.True(target.Completed);
            Assert.Contains(target, completed);
        }

        [Fact]
        public void CountingTargetsFailForGoodAtTheirLimitOrWaitForTheDaysEnd()
        {
            var failed = new List<BaseTarget>();
            MonoSingleton<TargetEventManager>.Instance.TargetFailedEvent += failed.Add;
            var config = Day(100, s =>
            {
                Goal(s.Target1, TargetType.TOWEL_TIMES_USED, TargetCompletionType.HAVE_LESS_THAN, 2);
                Goal(s.Target2, TargetType.PARASOL_TIMES_OPENED, TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT, 1).CheckLessThanAtEndOfDay = true;
                Goal(s.Target3, TargetType.TOWEL_GUESTS_HIT_IN_A_SINGLE_WHIP, TargetCompletionType.HAVE_EXACTLY, 2);
            });
            var (towel, parasol, whip) = (config.ScoreConfig.Target1.TargetDetails, config.ScoreConfig.Target2.TargetDetails,
                config.ScoreConfig.Target3.TargetDetails);
            // Less than 2 towel uses already holds at 0, so that goal is completed on the first
            // frame. The parasol goal with CheckLessThanAtEndOfDay stays open even though 0 ≤ 1
            // holds.
            Assert.True(towel.Completed);
            Assert.False(parasol.Completed);

            // Two whips make 2 towel uses, which is no longer under 2, and a 3-guest whip
            // overshoots the exact 2. The test expects both goals to be marked
            // CantBeCompletedAnymore, not just not completed.
            Whip(2); Whip(3);
            Engine.Step(0.02f);
            Assert.False(towel.Completed);
            Assert.True(towel.CantBeCompletedAnymore);
            Assert.False(whip.Completed);
            Assert.True(whip.CantBeCompletedAnymore);
            Assert.Contains(towel, failed);
            Assert.False(parasol.Completed);

            // Triggered directly instead of running out the 100 s day. With 0 parasol openings
            // against a maximum of 1, the deferred goal completes.
            MonoSingleton<TargetCollector>.Instance.CheckEndOfDayTargets();
            Assert.True(parasol.Completed);
        }

        [Fact]
        public void SatisfactionAndAccuracyCompleteOnlyWhileTheyHoldAndCanFailAgain()
        {
            var completed = new List<BaseTarget>();
            var failed = new List<BaseTarget>();
            MonoSingleton<TargetEventManager>.Instance.TargetCompletedEvent += completed.Add;
            MonoSingleton<TargetEventManager>.Instance.TargetFailedEvent += failed.Add;
            var config = Day(100, s =>
            {
                Goal(s.SatisfactionTarget, TargetCompletionType.HAVE_MORE_THAN, 60);
                Goal(s.Target1, TargetType.TOWEL_ACCURACY, TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT, 50);
            });
            var (satisfaction, accuracy) = (config.ScoreConfig.SatisfactionTarget, config.ScoreConfig.Target1.TargetDetails);
            // Satisfaction is judged in percent of the HUD value. At the start, 0.5 is 50, which
            // is not more than 60, so the goal fails on the first frame.
            Assert.False(satisfaction.Completed);
            Assert.Contains(satisfaction, failed);

            // 0.5 + 0.2 gives 70, over 60. One whip hitting one guest makes 1 of 1 whips land,
            // which is 100 accuracy.
            Guests.FireGuestGetsSatisfiedEvent(null, 0.2f);
            Whip(1);
            Engine.Step(0.02f);
            Assert.Equal(70f, satisfaction.CurrentValue, 3);
            Assert.True(satisfaction.Completed && accuracy.Completed);
            Assert.Contains(satisfaction, completed);

            // Satisfaction drops to 55, and two misses make 1 of 3 whips land, about 33 accuracy.
            // Both goals fall back to not completed, and accuracy is reported failed.
            Guests.FireGuestGetsSatisfiedEvent(null, -0.15f);
            Whip(0); Whip(0);
            Engine.Step(0.02f);
            Assert.False(satisfaction.Completed || accuracy.Completed);
            Assert.Contains(accuracy, failed);

            // Satisfaction rises to 65, and a hit makes 2 of 4 whips land, exactly 50, which meets
            // the inclusive minimum again.
            Guests.FireGuestGetsSatisfiedEvent(null, 0.1f);
            Whip(1);
            Engine.Step(0.02f);
            Assert.True(satisfaction.Completed && accuracy.Completed);
        }

        [Fact]
        public void AtTheDaysEndTheScoreScreenJudgesShowsAndSavesTheResults()
        {
            var config = Day(1, s =>
            {
                Goal(s.SatisfactionTarget, TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT, 40);
                Goal(s.Target1, TargetType.TOWEL_TIMES_USED, TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT, 1);
                // The burned-guests goal is deferred to the day's end. The slide goal needs more
                // than 0 uses, but no slide is used, so it stays at 0.
                Goal(s.Target2, TargetType.GUESTS_BURNED, TargetCompletionType.HAVE_LESS_THAN, 1).CheckLessThanAtEndOfDay = true;
                Goal(s.Target3, TargetType.SLIDE_TIMES_USED, TargetCompletionType.HAVE_MORE_THAN, 0);
            }, level: 3);
            var panel = Level.ScoreScreen();
            Whip(0);
            // 0.02 s from Day plus 0.5 s is still inside the 1-second day, so there is no score
            // screen yet and the deferred goal is still open.
            Run(0.5f);
            Assert.False(panel.gameObject.activeSelf);
            Assert.False(config.ScoreConfig.Target2.TargetDetails.Completed);

            // Another 0.6 s passes the day's end. The panel shows and the deferred goal is judged:
            // 0 burned is less than 1.
            Run(0.6f);
            Assert.True(panel.gameObject.activeSelf);
            Assert.True(config.ScoreConfig.Target2.TargetDetails.Completed);
            Run(6f);

            // Goals met in this run show the StarAlreadyCompleted sprite too. The unmet slide goal
            // reads "failed 0/0" because both its current value and its amount are 0.
            Assert.Same(panel.StarAlreadyCompleted, panel.Target1Star.sprite);
            Assert.Same(panel.StarAlreadyCompleted, panel.Target2Star.sprite);
            Assert.Same(panel.StarTargetNotYetCompleted, panel.Target3Star.sprite);
            Assert.Equal("done 1/1", panel.Target1Text.text);
            Assert.Equal("failed 0/0", panel.Target3Text.text);
            // HUD satisfaction never changed, so it stays at 0.5, shown as 50% and meeting the
            // minimum of 40.
            Assert.Equal("50%", panel.SatisfactionValue.text);
            Assert.Equal("done 50/40", panel.SatisfactionTargetText.text);
            Assert.InRange(panel.SatisfactionSlider.value, 0.5f, 0.6f);
            Assert.Equal(panel.SliderGraphic.HappyColor, panel.SatisfactionSlider.fillRect.GetComponent<Image>().color);
            // Level 3's saved record holds the three goal results and the satisfaction percent.
            var saved = MonoSingleton<LevelProgressManager>.Instance.GetLevelStatistics(3);
            Assert.Equal((true, true, false, 50f), (saved.FirstTarget, saved.SecondTarget, saved.ThirdTarget, saved.Satisfaction));

            // The button is interactable by now, and clicking it makes LevelSelect the active
            // scene.
            var button = panel.GetComponentInChildren<Button>();
            Assert.True(button.interactable);
            button.Click();
            Assert.Equal("LevelSelect", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AGoalLeftUnsetIsSkippedAndTheScoreScreenStillShowsAndSavesTheRest()
        {
            // Target3 is never given a type, rule or amount. The score screen still fills in the
            // other goals, shows Target3's star as not completed and saves false for it.
            Day(1, s =>
            {
                Goal(s.SatisfactionTarget, TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT, 40);
                Goal(s.Target1, TargetType.TOWEL_TIMES_USED, TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT, 1);
                Goal(s.Target2, TargetType.SLIDE_TIMES_USED, TargetCompletionType.HAVE_MORE_THAN, 0);
            }, level: 4);
            var panel = Level.ScoreScreen();
            Whip(0);
            // 8 s covers the 1-second day and the further 6 s the previous test waits before
            // checking the panel.
            Run(8f);

            Assert.Equal("done 1/1", panel.Target1Text.text);
            Assert.Same(panel.StarTargetNotYetCompleted, panel.Target3Star.sprite);
            Assert.True(panel.GetComponentInChildren<Button>().interactable);
            var saved = MonoSingleton<LevelProgressManager>.Instance.GetLevelStatistics(4);
            Assert.Equal((true, false, false, 50f), (saved.FirstTarget, saved.SecondTarget, saved.ThirdTarget, saved.Satisfaction));
        }

        [Fact]
        public void ProgressKeepsCompletedTargetsAndTheScoreScreenShowsThemAsAlreadyCompleted()
        {
            var progress = MonoSingleton<LevelProgressManager>.Instance;
            // A level that was never saved reads as all false with 0 satisfaction.
            var empty = progress.GetLevelStatistics(2);
            Assert.Equal((false, false, false, 0f), (empty.FirstTarget, empty.SecondTarget, empty.ThirdTarget, empty.Satisfaction));
            // Across two saves, a goal true in either save stays true. Satisfaction reads back as
            // 40, the later and lower of 70 and 40.
            progress.SaveLevelStatistics(2, new Stat { FirstTarget = true, Satisfaction = 70 });
            progress.SaveLevelStatistics(2, new Stat { ThirdTarget = true, Satisfaction = 40 });
            var kept = progress.GetLevelStatistics(2);
            Assert.Equal((true, false, true, 40f), (kept.FirstTarget, kept.SecondTarget, kept.ThirdTarget, kept.Satisfaction));

            // Satisfaction falls to nothing: this run's completed goal is voided, earlier ones stay.
            Day(1, s =>
            {
                Goal(s.SatisfactionTarget, TargetCompletionType.HAVE_MORE_THAN, 60);
                Goal(s.Target1, TargetType.TOWEL_TIMES_USED, TargetCompletionType.HAVE_MORE_THAN, 5);
                Goal(s.Target2, TargetType.WHISTLE_TIMES_USED, TargetCompletionType.HAVE_LESS_THAN, 1);
                Goal(s.Target3, TargetType.SLIDE_TIMES_USED, TargetCompletionType.HAVE_MORE_THAN, 5);
            }, level: 2);
            var panel = Level.ScoreScreen();
            // 0.5 − 0.5 leaves 0, shown as "failed 0/60".
            Guests.FireGuestGetsSatisfiedEvent(null, -0.5f);
            Run(8f);

            // Targets 1 and 3 show as already completed from the saved record even though this run
            // did not meet them. Target2 would hold with no whistle used, yet its star is not
            // completed.
            Assert.Same(panel.StarAlreadyCompleted, panel.Target1Star.sprite);
            Assert.Same(panel.StarTargetNotYetCompleted, panel.Target2Star.sprite);
            Assert.Same(panel.StarAlreadyCompleted, panel.Target3Star.sprite);
            Assert.Equal("failed 0/60", panel.SatisfactionTargetText.text);
            Assert.True(panel.GetComponentInChildren<Button>().interactable);
            // Earlier true goals stay true, Target2 is not saved as true, and satisfaction becomes
            // this run's 0.
            kept = progress.GetLevelStatistics(2);
            Assert.Equal((true, false, true, 0f), (kept.FirstTarget, kept.SecondTarget, kept.ThirdTarget, kept.Satisfaction));
        }
    }
}
