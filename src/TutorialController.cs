/*
 * Runs a click-through tutorial over the game UI. Show builds the step list, shows step 0 and
 * pauses the game. Each OnClick closes the current step and advances, then either shows the next
 * step or, after the last one, marks the tutorial complete, restores the time scale, saves and
 * resumes play. A step sets the message, the popup position and an optional arrow. A step with a
 * referred object lends that UI element to the tutorial and waits for a click on its button.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour 
{
    public Text message;
    public RectTransform arrow;
    public RectTransform whale_menu;
    public RectTransform upgrages;
    public RectTransform window;
    public Button clicker;
    public RectTransform popup;

    [Header("pos: x, pos: y, rt: z")]
    public Vector3[] arrow_values;
    public Vector2[] popup_positions;
    public GameObject[] icons;

    /// <summary>
    /// Indexed by InitSteps; no step uses messages[5].
    /// </summary>
    string[] messages = new string[]
    { 
        "Welcome to the Pony Simulator, now you are officially a pony. Enjoy!",
        "It’s easy to control your pony. Use the left joystick to move it left/right or forward/backward.",
        "Use dash button to run faster. ",
        "Use attack button to attack",
        "You have health indicator, energy and hunger. ",
        "Your pony needs to eat, if your hunger indicator is getting low your health will start to decrease. ",
        "Health indicator is very important, if it’s getting low your pony feels bad, and will die if indicator will get to zero. ",
        "Energy indicator is indicates how strong your pony now. If it gets low your pony will be weak and slow. Rest to refill it.",
        "Mind the thirst indicator. You need to find water and drink to refill it. ",
        "For completing missions you will get gold. You can spend gold to upgrade your pony.",
        "Tap the pony icon to access main menu",
        "Here you can check all of your parameters and your current mission.",
        "You can also check your babies and companions here.",
        "To make companions you must reach 5th level. To make babies you must reach 10th level.",
        "In order to make companion or baby you need to find another pony and hit appropriate button.",
        "Here you can also upgrade your pony. Earn gold and spend it for upgrades wisely.",
        "Good luck!"
    };

	private List<TutorialStep> steps;
	private int step;
    private Transform previous_parent;
    private int previous_sibling_index;

    /// <summary>
    /// Each arrow_values entry is read at the same index as its message, up to 15, and
    /// popup_positions up to index 1, so those arrays need at least 16 and 2 entries.
    /// </summary>
    void InitSteps()
    {
        steps = new List<TutorialStep>();

        steps.Add (new TutorialStep () 
            {
                message = messages[0],
                show_arrow = false
            });

        steps.Add (new TutorialStep () 
            {
                message = messages[1],
                arrow_value = arrow_values[1],
                popup_position = popup_positions[0] 
            });

        steps.Add (new TutorialStep () 
            {
                message = messages[2],
                arrow_value = arrow_values[2],
                popup_position = popup_positions[0] 
            });

        steps.Add (new TutorialStep () 
            {
                message = messages[3],
                arrow_value = arrow_values[3],
                popup_position = popup_positions[0] 
            });

        steps.Add (new TutorialStep () 
            {
                message = messages[4],
                arrow_value = arrow_values[4],
                popup_position = popup_positions[0] 
            });
            
        steps.Add (new TutorialStep () 
            {
                message = messages[6],
                arrow_value = arrow_values[6],
                popup_position = popup_positions[0] 
            });

        steps.Add (new TutorialStep () 
            {
                message = messages[7],
                arrow_value = arrow_values[7],
                popup_position = popup_positions[0] 
            });

        steps.Add (new TutorialStep () 
            {
                message = messages[8],
                arrow_value = arrow_values[8],
                popup_position = popup_positions[0] 
            });

        // Steps with show_arrow set to false leave arrow_value unset, because ShowStep ignores it.
        steps.Add (new TutorialStep ()
            {
                message = messages[9],
                popup_position = popup_positions[1],
                show_arrow = false
            });

        steps.Add (new TutorialStep () 
            {
                message = messages[10],
                arrow_value = arrow_values[10],
                refered_object = whale_menu,
                popup_position = popup_positions[1]
            });

        // No popup_position is given, so the popup goes to (0, 0).
        steps.Add (new TutorialStep () 
            {
                message = messages[11],
                arrow_value = arrow_values[11]
            });
            
        steps.Add (new TutorialStep () 
            {
                message = messages[12],
                arrow_value = arrow_values[12],
                popup_position = popup_positions[1]
            });
         
        steps.Add (new TutorialStep () 
            {
                message = messages[13],
                show_arrow = false,
                popup_position = popup_positions[1]
            });

        steps.Add (new TutorialStep () 
            {
                message = messages[14],
                show_arrow = false,
                popup_position = popup_positions[1]
            });

        steps.Add (new TutorialStep () 
            {
                message = messages[15],
                arrow_value = arrow_values[15],
                refered_object = upgrages,
                popup_position = popup_positions[1]
            });

        steps.Add (new TutorialStep () 
            {
                message = messages[16],
                show_arrow = false ,
                popup_position = popup_positions[1]
            });
    }

	/// <summary>
	/// Builds the steps, shows the first one and pauses the game until the last click.
	/// </summary>
	public void Show()
	{
		InitSteps();
		gameObject.SetActive(true);
		window.gameObject.SetActive(true);
		ShowStep();
		MainConroller.Instance.Pause();
	}

    public void OnClick()
    {
        ClosePreviousStep();

		// ClosePreviousStep reads steps[step], so it has to run before this increment.
		step ++;

		// With the 16 steps built in InitSteps, the click on step 15 makes step 16 and ends the
		// tutorial.
		if (step == steps.Count)
		{
            StaticData.TutorialCompleted = true;

			Time.timeScale = 1f;

			StaticData.Save ();

			gameObject.SetActive(false);

			window.gameObject.SetActive (false);

			MainConroller.Instance.Play(true);
		}
		else
		{
            ShowStep ();
		}
    }

    void Update()
    {
    }

	void ShowStep()
	{
		TutorialStep info = steps [step];

        Debug.Log(info.arrow_value);

		this.message.text = info.message;
        this.popup.anchoredPosition = info.popup_position;
        this.arrow.gameObject.SetActive(info.show_arrow);

        if (info.show_arrow)
        {
            this.arrow.anchoredPosition = info.ArrowPosition;
            this.arrow.eulerAngles = info.ArrowRotation;
        }

        if (info.icons_parent != null)
        {
            info.icons_parent.SetActive(true); 
        }

        // The element is moved under this object. Its old parent and sibling index are kept so
        // ClosePreviousStep can put it back in the same place. Only one pair is stored, which
        // works because each step is closed before the next one is shown.
        if (info.refered_object != null)
        {
            this.previous_parent = info.refered_object.parent;
            this.previous_sibling_index = info.refered_object.GetSiblingIndex();

            info.refered_object.SetParent(transform);

            var button = info.refered_object.GetComponent<Button>();

            // A click on the lent element now advances the tutorial, and clicker is switched off
            // while the element is lent.
            button.onClick.AddListener(OnClick);


            this.clicker.enabled = false;
        }
	}

    void ClosePreviousStep()
    {
        var info = steps [step];

        if (info.icons_parent != null)
        {
            info.icons_parent.SetActive(false); 
        }
        // Undoes ShowStep: returns the element to the saved parent and index, unhooks OnClick so
        // later clicks on it no longer advance the tutorial, and enables clicker again.
        if (info.refered_object != null)
        {
            info.refered_object.SetParent(previous_parent);
            info.refered_object.SetSiblingIndex(previous_sibling_index);
            var button = info.refered_object.GetComponent<Button>();
            button.onClick.RemoveListener(OnClick);
            this.clicker.enabled = true;
        }
    }

    /// <summary>
    /// One tutorial screen. show_arrow defaults to true, so a step without an arrow must set it to
    /// false.
    /// </summary>
    class TutorialStep
    {
        public RectTransform refered_object;
        public GameObject icons_parent;

        public string message = string.Empty;

        public Vector3 arrow_value = new Vector3();
        public bool show_arrow = true;

        public Vector2 popup_position;

        /// <summary>
        /// Splits arrow_value: x and y become the anchored position, and z becomes the rotation
        /// about z. For example, (120, -40, 90) places the arrow at (120, -40) turned 90 degrees.
        /// </summary>
        public Vector2 ArrowPosition
        {
            get
            {
                return new Vector2 (arrow_value.x, arrow_value.y);
            }
        }
        public Vector3 ArrowRotation
        {
            get
            {
                return new Vector3 (0, 0, arrow_value.z);
            }
        }
        
    }
}
