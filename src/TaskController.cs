/*
 * Runs the active mission. SetTask copies a template from tasks and picks a target; when the task
 * has a zone, it puts this object's sphere trigger on the target and points the arrow at it.
 * Progress arrives through the BotController death and eat handlers set up in Init, through
 * ItemEated, IsBit, and the player entering the trigger. Each path lowers a key count and calls
 * Progress, which updates the mission box and raises OnComplete once nothing is left. Init must
 * run before SetTask, because both the handlers and SOAL are set up there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Text.RegularExpressions;


public class TaskController : MonoBehaviour {
    /// <summary>
    /// The live copy made by SetTask; handlers lower its counts in place.
    /// </summary>
    public Task current_task;
    public List<Task>   tasks;
    public PopupInfo    popup;
    public MissionBox   task_box;
    public Transform    arrow;
    public MissionPoints MP;
    public InputField lvlFiled;
    public TextAsset Mission;
    public TextAsset    TaskText;
    public Transform    WaterPoint;
    public SetObjActiveOnLevel SOAL;

    public int mission = 40;
    public event System.Action OnComplete;

    private Vector3 tmpVect3;
    /// <summary>
    /// TotalReq at the moment the task was set; Progress uses it as the denominator.
    /// </summary>
    private int total_req;
    /// <summary>
    /// True while a Player-tagged collider is inside this object's trigger. It gates ItemEated for
    /// zone tasks and hides the arrow.
    /// </summary>
    private bool correct_zone;

    public void CompleteMission()
    {
        OnComplete();
    }

    public bool IsBit(string key)
    {
        if (current_task.task_keys_values.Count == 0) return false;

        // Only the first key counts, and only for a Bite task. On a match, that count drops and
        // Progress runs; the return value tells the caller whether the bite was on target.
        bool EatCorrectItem = key == current_task.task_keys_values[0].task_key && current_task.action_req == TaskAction.Bite;

        if (EatCorrectItem)
        {
            current_task.task_keys_values.Find(x => x.task_key == key).value --;
            Progress();
        }

        return EatCorrectItem;
    }

    /// <summary>
    /// Each call adds another pair of handlers, so this should run only once.
    /// </summary>
    public void Init()
    {
        //BotController kill
        BotController.Instance.OnDeath += ((NPCBehaviour npc) => 
        {
            if (current_task.action_req == TaskAction.Kill || current_task.action_req == TaskAction.Save)
            {
                // Takes the first key the NPC shares with the task. With no shared key, or with
                // that key's count already at 0, nothing changes.
                var keys_in_task = current_task.task_keys_values.Select(x => x.task_key).Intersect(npc.task_keys).ToArray();

                var task_key = keys_in_task.Length == 0 ? null : current_task.task_keys_values.First(x=>x.task_key ==keys_in_task[0] ) ;
                if (task_key != null && task_key.value > 0)
                {
                    if (current_task.ZoneReq || !current_task.ZoneReq)
                    {
                        Debug.Log(task_key.value);

                        task_key.value--;
                        Progress();

                        // While more are needed, the target moves to another NPC with the same
                        // key. Kill takes one from the spawn controller, activates it and pins it
                        // with dontDestroy; Save looks one up among the mission objects.
                        if (task_key.value != 0)
                        {
                            if (current_task.action_req == TaskAction.Kill)
                            {
                                NPCBehaviour next_npc = MainConroller.Instance.spawn_controller.FindWithKey(task_key.task_key);

                                if (next_npc)
                                {
                                    this.Current_task.point = next_npc.transform;
                                    next_npc.gameObject.SetActive(true);
                                    next_npc.dontDestroy = true;
                                }
                            }
                            else if (current_task.action_req == TaskAction.Save)
                            {

                                Transform next_npc = MainConroller.Instance.task_controller.SOAL.FindInMissionObjectsNPCWithKey(task_key.task_key);
                                if (next_npc)
                                {
                                    this.Current_task.point = next_npc.transform;
                                }
                            }
                        }
                    }
                }
            }
        });

        //BotController eated
        BotController.Instance.OnEated += ((NPCBehaviour npc) => 
        {
            if (current_task.action_req == TaskAction.Eat)
            {
                // Takes the first task pair whose key the eaten NPC carries. The eaten NPC is
                // unpinned, and if more remain, the next NPC with that key becomes the pinned
                // target.
                var task_key = current_task.task_keys_values.FirstOrDefault(x => npc.task_keys.Contains(x.task_key));

                if (task_key != null && task_key.value > 0)
                {
                    if (current_task.ZoneReq || !current_task.ZoneReq)
                    {
                        npc.dontDestroy = false;

                        task_key.value--;
                        Progress();

                        if (task_key.value != 0)
                        {
                            NPCBehaviour next_npc = MainConroller.Instance.spawn_controller.FindWithKey(task_key.task_key);
                            if (next_npc)
                            {
                                this.Current_task.point = next_npc.transform;
                                next_npc.dontDestroy = true;
                            }
                        }
                    }
                }
            }
        });

        // The Save handler and SetTask (for Save and DrinkWater tasks) reach this through
        // MainConroller.Instance.task_controller.SOAL.
        SOAL = FindObjectOfType<SetObjActiveOnLevel>();
    }

    public void ItemEated(Food obj)
    {
        print("ItemEated "+name);

        if (current_task.action_req == TaskAction.Eat)
        {
            var task_key = current_task.task_keys_values.FirstOrDefault( x=> obj.task_keys.Contains(x.task_key) );

            if (task_key != null)
            {
                // Food counts only while its key still has a count left and, for a task with a
                // zone, only while the player is inside it.
                if (!(task_key.value > 0)) return;
                Debug.Log((current_task.ZoneReq && correct_zone) || !current_task.ZoneReq);
                if ((current_task.ZoneReq && correct_zone ) 
                     || !current_task.ZoneReq )
                {
                    task_key.value--;
                    Progress();
                }        
            }
        }
    }

	public void SetTask(int ID) 
    {
		current_task = tasks[ID].Copy ();
        // Progress shows done out of this total; for example, total 5 with 3 left shows 2 of 5.
        total_req = current_task.TotalReq;

        task_box.SetText(current_task.description);

        popup.Show(current_task.description);

        // For ID 41, setup stops once the text is shown: no progress update, target lookup or
        // zone.
        if(ID == 41) return;

        // Reach and Bring finish by entering the zone, so they show no counter; every other action
        // shows its starting count right away.
        if (current_task.action_req == TaskAction.Reach || current_task.action_req == TaskAction.Bring)
        {
            task_box.HideProgress();
        }
        else
        {
            Progress();
        }


		if (this.current_task.point != null) 
        {
            this.current_task.point.gameObject.SetActive(true);
		} 

        Task.TaskKeyValuePair task_key = null;
		if (this.Current_task.task_keys_values.Count != 0) 
        {
            task_key = this.Current_task.task_keys_values[0];
		}

        if (task_key != null)
		{
			if (current_task.action_req == TaskAction.Eat || current_task.action_req == TaskAction.Kill)
			{
                // A template that already has a point keeps it. Otherwise the target is the NPC
                // found by the first key, and the zone radius comes from that NPC's interaction
                // trigger.
                if (this.current_task.point == null)
                {
                    NPCBehaviour npc = null;

                    if (!current_task.DrinkWater)
                    {
                        npc = MainConroller.Instance.spawn_controller.FindWithKey(task_key.task_key);
                    }     
                    else
                    {
                        // Without a mission object that has the key, npc stays null.
                        Transform water = MainConroller.Instance.task_controller.SOAL.FindInMissionObjectsNPCWithKey(task_key.task_key);
                        if (water) npc = water.GetComponent<NPCBehaviour>();
                    }

                    if (npc)
                    {
                        this.Current_task.point = npc.transform;
                        this.Current_task.radius = npc.InteractableTrigger.radius;
                        // The water source must not stay pinned.
                        npc.dontDestroy = !current_task.DrinkWater;
                    }
                }
			}

            // Save targets come from the mission objects and get a fixed 5-unit zone.
            if (current_task.action_req == TaskAction.Save)
            {
                Transform npc = MainConroller.Instance.task_controller.SOAL.FindInMissionObjectsNPCWithKey(task_key.task_key);


                if (npc)
                {
                    this.Current_task.point = npc.transform;
                    this.Current_task.radius = 5f;
                }
            }
			// A Reach task with ID 2 gets a 50-unit zone; every Bring task gets 20.
			if (current_task.action_req == TaskAction.Reach && ID == 2)
			{
                this.Current_task.radius = 50;
		
			}
			if (current_task.action_req == TaskAction.Bring)
			{
                this.current_task.radius = 20;
			}

            if (current_task.action_req == TaskAction.Bite)
            {
                // A Bite task spawns its own target by key. Its radius stays as the template set
                // it, so it has a zone only if that radius is above 0.
                current_task.point = BotController.Instance.Spawn(task_key.task_key).transform;
            }
		}


        // ZoneReq ensures point is set here. The restart stops any earlier follow loop, so only
        // one runs at a time.
        if (current_task.ZoneReq)
        {
            GetComponent<SphereCollider>().radius = current_task.radius;
            transform.position = current_task.point.position;
            StopCoroutine("cr_FollowDestination");
            StartCoroutine("cr_FollowDestination");
            arrow.gameObject.SetActive(true);
        }
        popup.Show(current_task.description); 

    }

    public Task Current_task
    {
        get
        {
            return current_task;
        }
    }

    /// <summary>
    /// Once a second, moves the trigger onto the target so a moving target is tracked, and shows
    /// the arrow only while the player is outside. A missing target leaves the trigger where it
    /// was.
    /// </summary>
    IEnumerator cr_FollowDestination()
    {
        var wfs = new WaitForSeconds(1f);

        while(true)
        {
            yield return wfs;

            if (current_task.point == null) continue;

            transform.position = current_task.point.transform.position;
            arrow.gameObject.SetActive(current_task.ZoneReq && !correct_zone);
        }
    }

    void Update()
    {
        if (!current_task.ZoneReq) return;

        arrow.LookAt(this.transform);

        tmpVect3 = arrow.eulerAngles;
        tmpVect3.x+=90f;
        arrow.eulerAngles = tmpVect3;
    }

	void OnTriggerEnter(Collider trigger)
    {
        if (trigger.tag == "Player")
        {
            correct_zone = true;

            // Reach completes on entry only when no key counts remain; Bring completes on any
            // entry. Other actions only record that the player is inside.
            if (current_task.action_req == TaskAction.Reach )
            {
                if (current_task.TotalReq  > 0)
                {
                }
                else if (OnComplete != null)
                {
                    OnComplete();
                }
            }
            else if (current_task.action_req == TaskAction.Bring)
            {
                if (OnComplete != null)
                    OnComplete();
            }
        }
	}

    void OnTriggerExit(Collider trigger)
    {
        if (trigger.tag == "Player")
        {
            correct_zone = false;
        }
    }

    public void Progress()
    {
        int left = current_task.TotalReq;
        task_box.SetProgress(total_req - left , total_req);

        // OnComplete fires whenever a call finds 0 left, not only on the step that reached 0.
        if (left == 0 && OnComplete != null) 
        {
            OnComplete();
        }
    }

    void OnDrawGizmos()
    {
        if(current_task != null)
        {
            Gizmos.color = new Color(255, 0 ,0 , 0.1f);
            Gizmos.DrawSphere(this.transform.position, current_task.radius);
        }
    }

    //dev
    [ContextMenu("SetMission")]
    public void SetMission()
    {
        SetTask(mission);
    }

    [ContextMenu("SetReward")]
    public void SetReward()
    {
        int i = 0;
        foreach(Task task in tasks)
        {
            // Task 0 earns nothing. The rest earn 100 per started block of ten indices, using
            // integer division: indices 1 to 9 give 100, 10 to 19 give 200, and 25 gives 300.
            if (i == 0) task.reward = 0; else
            task.reward = 100 * (1 + (i/10));

            i++;
        }
    }

    [ContextMenu("AddSurvive")]
    void AddSurvive()
    {
        // Puts a Survive task at index 0 and moves every existing task up by one index.
        var copylist = new List<Task>( tasks );

        tasks = new List<Task>();

        tasks.Add(new Task("Survive!", TaskAction.Kill, null, null));
        tasks.AddRange(copylist);
    }

    [ContextMenu("ParseMissions")]
    public void ParseMissions()
    {
        // Rebuilds tasks from Mission, with a fixed Survive task at index 0 and then one task per
        // non-empty line. Each line needs at least four comma-separated fields: action name,
        // target key, count and point number.
        if (Mission == null) return;

        var text = Mission.text;
        var split = text.Split('\n');

        tasks = new List<Task>();

        tasks.Add(new Task("[0] Survive!", TaskAction.Kill, null, null));

        int i = 1;

        foreach (var item in split)
        {
            if (string.IsNullOrEmpty(item)) continue;

            var textInfo = item.Split(',');

            // For example, Kill,wolf,3,p7 becomes "[1] Kill wolf 3 p7".
            string description = string.Format("[{0}] {1} {2} {3} {4}",i,textInfo[0],textInfo[1],textInfo[2],textInfo[3]);
            string token = textInfo[0];
            Debug.Log(token);
            // Throws unless the first field is exactly a TaskAction name.
            TaskAction action = (TaskAction) System.Enum.Parse(typeof(TaskAction), token);
            var tokens = Regex.Match(textInfo[3], @"[0-9]+");
            // The first run of digits in the fourth field picks the point from MP; for example, p7
            // looks up MP["7"].
            Transform point = MP[tokens.Value];

            tokens = Regex.Match(textInfo[1], @"[A-Z,a-z]+");
            if (tokens.Value != string.Empty) tokens.Value.Remove(0, 2);

            var CountString = Regex.Match(textInfo[2], @"[0-9]+");
            int count = 0;
            int.TryParse(CountString.Value, out count);

            Task.TaskKeyValuePair TaskKVP = null;
            // A count of 0, or a count field with no digits, leaves the task with no key pair.
            if (count != 0)
            {
                TaskKVP = new Task.TaskKeyValuePair(tokens.Value, count);
            }

            Task task = new Task(description, action, point, TaskKVP);

            tasks.Add(task);

            i++;
        }
    }

    [ContextMenu("ParseDescriptions")]
    public void ParseDescriptions()
    {
        if (Mission == null) return;

        var text = Mission.text;

        var split = text.Split('\n');

        // Counted as in ParseMissions: index 0 is Survive and the n-th line that is not empty is
        // task n.
        int i = 1;

        foreach(var item in split)
        {
            if (string.IsNullOrEmpty(item)) continue;

            // Throws if tasks holds fewer entries than there are lines, so ParseMissions should
            // run first on the same text.
            tasks[i].description = item;
            tasks[i].shortDescription = item;
            i++;
        }
    }

    /// <summary>
    /// Checks the keywords in order, and the first one found picks the action; text that contains
    /// none of them yields Eat.
    /// </summary>
    private TaskAction GetTaskActionInDescription(string description)
    {
        TaskAction action = TaskAction.Eat;

        if (description.Contains("Съешь")
            || description.Contains("Выпей"))
        {
            action = TaskAction.Eat;
        }
        else
        if (description.Contains("Найди"))
        {
            action = TaskAction.Reach;
        }
        else if (description.Contains("Убей"))
        {
            action = TaskAction.Kill;
        }
        else if (description.Contains("Спаси"))
        {
            action = TaskAction.Save;
        }
        else if (description.Contains("Доведи"))
        {
            action = TaskAction.Bring;
        }
        else if (description.Contains("Ударь"))
        {
            action = TaskAction.Bite;
        }
        return action;
    }
}
