/*
 * Describes one mission as an action kind, a list of key and count pairs still to be done, an
 * optional target with a radius, and a reward. Mission lists hold these as templates. Copy makes
 * the live instance whose counts go down as progress is made, and TotalReq sums what is left.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public enum TaskAction
{
	Eat,
	Kill,
	Reach,
    Bring,
    Save,
    Bite
}

[System.Serializable]
public class Task
{
    public string description;

    public TaskAction action_req;
    public List<TaskKeyValuePair> task_keys_values;

    public Transform point;
    public float radius;

    public string shortDescription;

    public int reward;

    public bool anywhere;
    public bool DrinkWater;

    public Task()
    {
        task_keys_values = new List<TaskKeyValuePair>();
        action_req = TaskAction.Eat;
        radius = 0;
        point = null;
        description = string.Empty;
        reward = 0;
    }

    /// <summary>
    /// Radius stays 0 here, so ZoneReq is false until a radius is set. A null pair gives a task
    /// with no keys and a TotalReq of 0.
    /// </summary>
    public Task(string newDescription, TaskAction newAction_req, Transform newPoint, TaskKeyValuePair TaskKVP)
    {
        description = newDescription;
        action_req = newAction_req;
        this.point = newPoint;

        if (task_keys_values == null)
        {
            this.task_keys_values = new List<TaskKeyValuePair>();
        }

        if (TaskKVP != null)
        this.task_keys_values.Add(TaskKVP);
    }

	/// <summary>
	/// True only with both a target and a positive radius; a point with radius 0 is not a zone.
	/// </summary>
	public bool ZoneReq
	{
		get
		{
            return point != null &&
                    radius > 0f;
		}
	}

    /// <summary>
    /// The key list and its pairs are new, so counting down the copy leaves the template's counts.
    /// Turns literal "\n" into line breaks.
    /// </summary>
    public Task Copy()
    {
        var new_task_keys = task_keys_values.Select(x => new TaskKeyValuePair(x)).ToArray();

		return new Task()
		{
			action_req = action_req ,
			radius = radius ,
			point = point ,
            description = description.Replace("\\n", "\n"), 
            shortDescription =  shortDescription,
			reward = reward ,
            anywhere = anywhere,
            task_keys_values = new List<TaskKeyValuePair>(new_task_keys),
            DrinkWater = DrinkWater
		};
    }

    public int TotalReq
    {
        get
        {
            if (task_keys_values == null) return 0;

            // Remaining total across all keys; for example, pairs of 2 and 3 give 5.
            return task_keys_values.Sum(x => x.value);
        }
    }

    [System.Serializable]
    public class TaskKeyValuePair
    {
        public string task_key;
        public int value;

        public TaskKeyValuePair()
        {
            task_key = string.Empty;
            value = 0;
        }

        /// <summary>
        /// Copies both values, so the new pair counts down on its own.
        /// </summary>
        public TaskKeyValuePair(TaskKeyValuePair other)
        {
            task_key = other.task_key;
            value = other.value;
        }

        public TaskKeyValuePair(string Tkey, int Tvalue)
        {
            task_key = Tkey;
            value = Tvalue;
        }

        public static TaskKeyValuePair Copy(string key, int value)
        {
            return new TaskKeyValuePair()
            {
                task_key = key,
                value = value
            };
        }
    }
}
