/*
 * Serializable pairs for level tasks: an icon with a text mesh, and a task type with its count.
 */
using System;
using UnityEngine;

[System.Serializable]
public class LevelTaskGUI {
	public Renderer icon;
	public TextMesh text;
}
[System.Serializable]
public class LevelTasks {
	public TaskType type;
	public int count;
}
