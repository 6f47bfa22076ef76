/*
 * Looks up child transforms by the digits in their names. InitPoints rebuilds both the serialized
 * list and a dictionary from the children. The indexer returns the matching transform, or this
 * object's own transform when the key is absent. InitPoints must run before the indexer or
 * Contains, because both read the dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class MissionPoints : MonoBehaviour
{
    [Serializable]
    public class Point
    {
        public string key;
        public Transform t_point;

        public Point(string newKey, Transform new_t_point)
        {
            key = newKey;
            t_point = new_t_point;
        }
    }    
    
	public List<Point> points;

	Dictionary<string, Transform> Points;   

    [ContextMenu("InitPoints")]
    public void InitPoints()
    {
        if (points == null)
        {
            points = new List<Point>();
        }
        else
        {
            points.Clear();
        }

        Points = new Dictionary<string, Transform>();

        for (int i = 0; i < transform.childCount; i++)
        {
            var pointTransform = transform.GetChild(i);
            // The key is the first run of digits in the child's name, so "Point_12" gives "12".
            var pointKey = Regex.Match(pointTransform.name, @"[0-9]+").Value;
            points.Add(new Point(pointKey, pointTransform));

            // Two children with the same digits make Dictionary.Add throw an ArgumentException.
            Points.Add(pointKey, pointTransform);
        }
    }
   
    public Transform this[string key]
    {
        get
        {
            if (Points.ContainsKey(key))
            {
                return Points[key];
            }
            // An unknown key falls back to this object's own transform instead of returning null.
            return transform;
        }
    }

    public bool Contains(string key)
    {
        return Points.ContainsKey(key);
    }   
}
