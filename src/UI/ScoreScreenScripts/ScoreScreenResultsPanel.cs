/*
 * Runs the end-of-level results reveal. CheckTargets reads the current scene's score config and
 * this level's saved statistics, fills in each goal's text, resets the satisfaction slider, and
 * then starts ShowTargets. That coroutine works in a fixed order: each of the three stars bumps in
 * turn, the satisfaction slider eases upward, all stars bump together to show their final sprites,
 * and the satisfaction text appears. Only one bump runs at a time, because each bump coroutine
 * clears the shared _isGrowingStars flag when it ends. The results are saved and the return button
 * is enabled only at the very end.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using PoolPartyPanic.Assets.Scripts.Guest.Config;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace PoolPartyPanic.Assets.Scripts.UI.ScoreScreenScripts {
    public class ScoreScreenResultsPanel : MonoBehaviour {
        /// <summary>
        /// Stays null until CheckTargets fetches it from the current scene info.
        /// </summary>
        private ScoreConfig _scoreConfig;

        [SerializeField] private ScoreScreen _scoreScreen;

        [SerializeField] private Button _returnToMainMenuButton;

        [Header("Sprites")]
        public Sprite StarTargetNotYetCompleted;
        public Sprite StarTargetCompleted;
        public Sprite StarAlreadyCompleted;

        [Header("Targets")]
        public Image Target1Star;
        public Text Target1Text;
        public Image Target2Star;
        public Text Target2Text;
        public Image Target3Star;
        public Text Target3Text;

        [Header("Satisfaction")]
        public Text SatisfactionTargetText;
        public Slider SatisfactionSlider;
        public Text SatisfactionValue;
        public RectTransform SatisfactionFace;
        public SatisfactionConfig.SliderGraphics SliderGraphic;
        public Image Threshold;

        /// <summary>
        /// The target detail fields are filled by CheckTargets, and any of them may be null.
        /// UpdateTargetStar, PreSetTargetInfo and SaveTargets each handle a null target.
        /// </summary>
        private BaseTarget _satisfactionTargetDetails;
        private BaseTarget _target1Details;
        private BaseTarget _target2Details;
        private BaseTarget _target3Details;
        /// <summary>
        /// Statistics saved from earlier play of this level. A true per-target flag marks the star
        /// as already earned, so the reveal leaves that star's sprite untouched.
        /// </summary>
        private LevelProgressManager.LevelStatistic _oldStats;

        /// <summary>
        /// Velocity state that Mathf.SmoothDamp reads and writes by ref, so it must persist between
        /// UpdateSlider calls.
        /// </summary>
        private float _smoothSpeed;
        /// <summary>
        /// Handshake flag: ShowTargets sets it before starting a bump coroutine and waits until
        /// that coroutine clears it.
        /// </summary>
        private bool _isGrowingStars;

        private void Start() {
            if (_scoreScreen == null) {
                Log.Warn(Log.Regards.Design, "Scorescreen not set on {0}.. Functionality will be turned off", transform);
                return;
            }

            if (_returnToMainMenuButton != null) {
                _returnToMainMenuButton.onClick.AddListener(() => _scoreScreen.LoadLevelSelect());
                // The button stays disabled until ShowTargets has called SaveTargets, so the
                // player cannot leave before the results are stored.
                _returnToMainMenuButton.interactable = false;
            }
            
        }

        public void CheckTargets() {
            _scoreConfig = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.ScoreConfig;
            _satisfactionTargetDetails = _scoreConfig.SatisfactionTarget;
            _target1Details = _scoreConfig.Target1.TargetDetails;
            _target2Details = _scoreConfig.Target2.TargetDetails;
            _target3Details = _scoreConfig.Target3.TargetDetails;

            _oldStats = MonoSingleton<LevelProgressManager>.Instance.GetLevelStatistics(MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.LevelNumber);

            // Only warns and carries on, because a null target is tolerated later in the reveal.
            if (!FieldsAreSet()) {
                Log.Warn(Log.Regards.Design, "Not al targets are set! {0} functionality might be broken.", this);
            }

            PreSetTargetInfo(_target1Details, Target1Text, Target1Star, _oldStats.FirstTarget);
            PreSetTargetInfo(_target2Details, Target2Text, Target2Star, _oldStats.SecondTarget);
            PreSetTargetInfo(_target3Details, Target3Text, Target3Star, _oldStats.ThirdTarget);

            // The slider starts from empty and the face starts at x = 0 (its y is kept) so the
            // animation begins at the left edge. The satisfaction text stays blank until the final
            // reveal.
            SatisfactionSlider.value = 0;
            SatisfactionFace.localPosition = new Vector3(0, SatisfactionFace.localPosition.y);
            SatisfactionTargetText.text = string.Empty;
            
            StartCoroutine(ShowTargets());
        }
        
        public bool FieldsAreSet() {
            if (_target1Details == null || _target2Details == null || _target3Details == null) {
                return false;
            }

            if (_scoreConfig == null) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Picks the completed or failed template and replaces {amount} in it, case-insensitively.
        /// It then replaces {current} in the result. For example, with Amount 4.2 and CurrentValue
        /// 3, "Save {amount} ({current})" becomes "Save 5 (3)". A null or empty template yields an
        /// empty string.
        /// </summary>
        private void PreSetTargetInfo(BaseTarget targetDetails, Text targetText, Image targetStar, bool WasCompleted) {
            // A goal left unset (NONE) has no details and nothing to show.
            if (targetDetails == null) {
                return;
            }

            Regex rgxAmount = new Regex(@"(?i){amount}");
            Regex rgxCurrent = new Regex(@"(?i){current}");

            int amount = Mathf.CeilToInt(targetDetails.Amount);
            int current = Mathf.CeilToInt(targetDetails.CurrentValue);

            if (targetText != null) {
                if (targetDetails.Completed) {
                    targetText.text = targetDetails.TargetCompletedText == null || targetDetails.TargetCompletedText.Equals(string.Empty)
                        ? string.Empty : rgxAmount.Replace(targetDetails.TargetCompletedText, amount.ToString(CultureInfo.InvariantCulture));
                } else {
                    targetText.text = targetDetails.TargetFailedText == null || targetDetails.TargetFailedText.Equals(string.Empty)
                        ? string.Empty
                        : rgxAmount.Replace(targetDetails.TargetFailedText, amount.ToString(CultureInfo.InvariantCulture));
                }

                targetText.text = rgxCurrent.Replace(targetText.text, current.ToString(CultureInfo.InvariantCulture));
                // This check is nested inside the text check, so a target with no Text never gets
                // the already-completed sprite here.
                if (targetStar != null && WasCompleted) {
                    targetStar.sprite = StarAlreadyCompleted;
                }
            }
        }

        /// <summary>
        /// Advances the slider animation by one frame. It damps toward CurrentValue with a 12.5 s
        /// smooth time, while ShowTargets ends the loop once the slider passes CurrentValue mapped
        /// to 0–1.
        /// </summary>
        private void UpdateSlider() {
            SatisfactionSlider.value = Mathf.SmoothDamp(SatisfactionSlider.value, _satisfactionTargetDetails.CurrentValue, ref _smoothSpeed, 12.5f);
            // Maps the slider's 0–1 value onto 0–450 local units, so a value of 0.5 puts the face
            // at x = 225.
            SatisfactionFace.localPosition = new Vector3(Calculator.Map(SatisfactionSlider.value, 0f, 1f, 0f, 450f), SatisfactionFace.localPosition.y);
            // Rounds up, so a slider value of 0.643 shows "65%".
            SatisfactionValue.text = string.Format("{0}%", Mathf.CeilToInt(Calculator.Map(SatisfactionSlider.value, 0f, 1f, 0f, 100f)));

            // Amount is on a 0–100 scale and is mapped to 0–1 for the comparison. With Amount 60
            // the threshold is 0.6, and a slider value of exactly 0.6 still shows the sad color
            // and face.
            SatisfactionSlider.fillRect.GetComponent<Image>().color = SatisfactionSlider.value <= Calculator.Map(_satisfactionTargetDetails.Amount, 0, 100, 0, 1)
                ? SliderGraphic.SadColor : SliderGraphic.HappyColor;

            SatisfactionFace.GetComponent<Image>().sprite = SatisfactionSlider.value <= Calculator.Map(_satisfactionTargetDetails.Amount, 0, 100, 0, 1)
                ? SliderGraphic.SadFace : SliderGraphic.HappyFace;
        }

        /// <summary>
        /// A true isGolden means the star was earned in a previous run, so the method leaves it
        /// unchanged. A true destuct forces the not-yet sprite. Otherwise a completed target gets
        /// the already-completed sprite when satisfied is true and the completed sprite when it is
        /// false. A null or incomplete target gets the not-yet sprite.
        /// </summary>
        private void UpdateTargetStar(BaseTarget target, Image star, bool isGolden, bool satisfied = false, bool destuct = false) {
            if (isGolden) {
                return;
            }

            if (destuct) {
                star.sprite = StarTargetNotYetCompleted;
                return;
            }

            star.sprite = target != null && target.Completed ? (satisfied ? StarAlreadyCompleted : StarTargetCompleted) : StarTargetNotYetCompleted;
        }

        /// <summary>
        /// Each saved target flag requires the satisfaction goal to be met as well as that target
        /// being present and completed. A failed satisfaction goal therefore stores all three as
        /// false. The statistic built here takes its flags only from this run.
        /// </summary>
        private void SaveTargets() {
            MonoSingleton<LevelProgressManager>.Instance.SaveLevelStatistics(MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.LevelNumber,
                new LevelProgressManager.LevelStatistic() {
                    FirstTarget = _satisfactionTargetDetails.Completed && _target1Details != null && _target1Details.Completed,
                    SecondTarget = _satisfactionTargetDetails.Completed && _target2Details != null && _target2Details.Completed,
                    ThirdTarget = _satisfactionTargetDetails.Completed && _target3Details != null && _target3Details.Completed,
                    Satisfaction = _satisfactionTargetDetails.CurrentValue,
                    IsTutorial = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.IsTutorial
                }
            );
        }

        private IEnumerator ShowTargets() {
            yield return new WaitForSeconds(0.9f);

            //Target 1
            _isGrowingStars = true;
            StartCoroutine(BumpSingleStar(Target1Star, _target1Details, _oldStats.FirstTarget));
            yield return new WaitUntil(() => !_isGrowingStars);

            //Target 2
            _isGrowingStars = true;
            StartCoroutine(BumpSingleStar(Target2Star, _target2Details, _oldStats.SecondTarget));
            yield return new WaitUntil(() => !_isGrowingStars);

            //Target 3
            _isGrowingStars = true;
            StartCoroutine(BumpSingleStar(Target3Star, _target3Details, _oldStats.ThirdTarget));
            yield return new WaitUntil(() => !_isGrowingStars);

            //Update satisfaction
            yield return new WaitForSeconds(0.5f);
            // Runs until the slider reaches CurrentValue mapped from 0–100 to 0–1. For example, a
            // satisfaction of 65 stops once the slider is just past 0.65.
            while (SatisfactionSlider.value < Calculator.Map(_satisfactionTargetDetails.CurrentValue, 0, 100, 0, 1)) {
                UpdateSlider();
                yield return new WaitForEndOfFrame();
            }

            // Shows the exact rounded-up value rather than the slider-derived one, because the
            // loop may stop slightly past or short of it.
            SatisfactionValue.text = string.Format("{0}%", Mathf.CeilToInt(_satisfactionTargetDetails.CurrentValue));

            // Settles the final sprites for all three stars once satisfaction is known.
            _isGrowingStars = true;
            StartCoroutine(BumpStars());
            yield return new WaitUntil(() => !_isGrowingStars);

            //Update text
            Regex rgxAmount = new Regex(@"(?i){amount}");
            Regex rgxCurrent = new Regex(@"(?i){current}");

            int amount = Mathf.CeilToInt(_satisfactionTargetDetails.Amount);
            int current = Mathf.CeilToInt(_satisfactionTargetDetails.CurrentValue);

            string formatted;
            if (_satisfactionTargetDetails.Completed) {
                formatted = rgxCurrent.Replace(_scoreConfig.SatisfactionTarget.TargetCompletedText, current.ToString());
                formatted = rgxAmount.Replace(formatted, amount.ToString());
            } else {
                formatted = rgxCurrent.Replace(_scoreConfig.SatisfactionTarget.TargetFailedText, current.ToString());
                formatted = rgxAmount.Replace(formatted, amount.ToString());
            }

            SatisfactionTargetText.text = formatted;

            yield return new WaitForSeconds(0.5f);
            // Saving happens before the button is enabled, so the results are stored before the
            // player can leave.
            SaveTargets();
            if (_returnToMainMenuButton != null) {
                _returnToMainMenuButton.interactable = true;
            }
            yield break;
        }

        /// <summary>
        /// Scales all three stars in lockstep, but only Target1Star's scale ends each loop. This
        /// assumes the three stars share a starting scale. At +0.02 per frame, going from 1.0 to
        /// 1.2 takes about ten frames.
        /// </summary>
        private IEnumerator BumpStars() {
            Vector3 upScaleFactor = new Vector3(.02f, .02f, 0);

            while (Target1Star.GetComponent<RectTransform>().localScale.x < 1.2) {
                ScaleStarObject(Target1Star.GetComponent<RectTransform>(), upScaleFactor);
                ScaleStarObject(Target2Star.GetComponent<RectTransform>(), upScaleFactor);
                ScaleStarObject(Target3Star.GetComponent<RectTransform>(), upScaleFactor);
                yield return new WaitForEndOfFrame();
            }

            // When satisfaction failed, each star not earned earlier reverts to not-yet, even if
            // its own target was completed. This matches the false flags SaveTargets stores. When
            // satisfaction succeeded, completed targets switch to the already-completed sprite.
            if (!_satisfactionTargetDetails.Completed) {
                UpdateTargetStar(_target1Details, Target1Star, _oldStats.FirstTarget, false, true);
                UpdateTargetStar(_target2Details, Target2Star, _oldStats.SecondTarget, false, true);
                UpdateTargetStar(_target3Details, Target3Star, _oldStats.ThirdTarget, false, true);
            } else {
                UpdateTargetStar(_target1Details, Target1Star, _oldStats.FirstTarget, true);
                UpdateTargetStar(_target2Details, Target2Star, _oldStats.SecondTarget, true);
                UpdateTargetStar(_target3Details, Target3Star, _oldStats.ThirdTarget, true);
            }

            Vector3 downScaleFactor = new Vector3(-.02f, -.02f, 0);
            // Stops at the first scale not above 1, which may miss 1 exactly because of float
            // rounding in the 0.02 steps.
            while (Target1Star.GetComponent<RectTransform>().localScale.x > 1f) {
                ScaleStarObject(Target1Star.GetComponent<RectTransform>(), downScaleFactor);
                ScaleStarObject(Target2Star.GetComponent<RectTransform>(), downScaleFactor);
                ScaleStarObject(Target3Star.GetComponent<RectTransform>(), downScaleFactor);
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForEndOfFrame();
            // Releases the WaitUntil in ShowTargets.
            _isGrowingStars = false;
        }

        /// <summary>
        /// Grows a single star, swaps its sprite at the peak, and then shrinks it back. The
        /// completed argument is passed as isGolden, so a star earned earlier keeps its sprite. A
        /// target completed for the first time gets StarTargetCompleted, because satisfied defaults
        /// to false.
        /// </summary>
        private IEnumerator BumpSingleStar(Image star, BaseTarget target, bool completed) {
            Vector3 upScaleFactor = new Vector3(.02f, .02f, 0);
            RectTransform rectTransform = star.GetComponent<RectTransform>();
            while (rectTransform.localScale.x < 1.2) {
                ScaleStarObject(rectTransform, upScaleFactor);
                yield return new WaitForEndOfFrame();
            }

            UpdateTargetStar(target, star, completed);

            Vector3 downScaleFactor = new Vector3(-.02f, -.02f, 0);
            while (rectTransform.localScale.x > 1f) {
                ScaleStarObject(rectTransform, downScaleFactor);
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForEndOfFrame();
            _isGrowingStars = false;
        }

        /// <summary>
        /// Adds the step to localScale. The steps used here have z = 0, so depth scale never
        /// changes.
        /// </summary>
        private void ScaleStarObject(RectTransform tranform, Vector3 scaleFactor) {
            tranform.localScale += scaleFactor;
        }
    }
}
