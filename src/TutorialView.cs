/*
 * Paged tutorial. ShowTutorial opens the group at step 0, and NextStep and PrevStep move one step
 * at a time within bounds. EnableStepIndex switches steps: it disables the current step, enables
 * the new one, recolors the indicators, copies the step's text and tip, and hides whichever arrow
 * button has no further step.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialView : MonoBehaviour {
  [SerializeField]
  private GameObject m_tutorialGroup;
  [SerializeField]
  private GameObject m_nextButton;
  [SerializeField]
  private GameObject m_prevButton;
  [SerializeField]
  private ColorBlock m_activeStepIndicatorColor;
  [SerializeField]
  private ColorBlock m_stepIndicatorColor;
  [SerializeField]
  private Button[] m_stepIndicator;
  [SerializeField]
  private ITutorialStep[] m_steps;
  [SerializeField]
  private Text m_tutorialText;
  [SerializeField]
  private Text m_tipText;
  /// <summary>
  /// -1 means no step is shown, so the first EnableStepIndex has nothing to disable.
  /// </summary>
  int currentStep = -1;

  public void ShowTutorial() {
    m_tutorialGroup.SetActive(true);
    EnableStepIndex(0);
  }

  public void Hidetutorial() {
    // The shown step is turned off too, so its looping tweens stop while hidden.
    if (currentStep >= 0) {
      DisableStepIndex(currentStep);
      currentStep = -1;
    }
    m_tutorialGroup.SetActive(false);
  }

  public void NextStep() {
    // Stops at the last step, so with 4 steps a currentStep of 3 goes nowhere.
    if (currentStep < m_steps.Length - 1) {
      EnableStepIndex(currentStep + 1);
    }
  }

  public void PrevStep() {
    // Step 0 has no previous step.
    if (currentStep > 0) {
      EnableStepIndex(currentStep - 1);
    }
  }

  void DisableStepIndex(int index) {
    m_steps[index].Disable();
    m_stepIndicator[index].colors = m_stepIndicatorColor;
  }

  /// <summary>
  /// Expects an index that is valid in both arrays, since steps and indicators share the same
  /// indices.
  /// </summary>
  public void EnableStepIndex(int index) {
    if (currentStep >= 0) {
      DisableStepIndex(currentStep);
    }
    currentStep = index;
    m_steps[index].Enable();
    m_stepIndicator[index].colors = m_activeStepIndicatorColor;
    m_tutorialText.text = m_steps[index].Text;
    m_tipText.text = m_steps[index].Tip;
    // With 4 steps, index 3 hides the next button and index 0 hides the previous one.
    if (currentStep == m_steps.Length - 1)
      m_nextButton.SetActive(false);
    else
      m_nextButton.SetActive(true);

    if (currentStep == 0)
      m_prevButton.SetActive(false);
    else
      m_prevButton.SetActive(true);
  }
}
