// Stand-in for the VIDE Dialogues plug-in: runs dialogues read from json files in Resources/Dialogues/ and reports each node through its events.
//
// Dialogue file Resources/Dialogues/<assignedDialogue>.json (a plain format of this stand-in):
// { "start": 0,                               node id used when overrideStartNode is -1
//   "nodes": [
//     { "id": 0,
//       "type": "npc",                        "npc" (default), "player" (its comments are the choices) or "action"
//       "tag": "Name",                        name plate text ("" when left out)
//       "sprite": "Name",                     a sprite of VD.spriteDatabase, by name
//       "extraVars": { "Q1": "text", "sprite": 1 },   strings, whole numbers (read as int), other numbers (float), bools
//       "comments": [ { "text": "...", "extraData": "...", "audio": "clip in VD.audioDatabase", "next": 4 } ],
//       "next": 3,                            npc: node after its last comment; action: node after the action
//       "object": "Dialogue Manager", "method": "NextDialogue", "param": "OW_P1_Chapter_1", "pause": false
//                                             action only: calls the method by name on every component of that
//                                             active GameObject (default: the VIDE_Assign's), param optional
//     } ] }
// An npc node shows its comments one per Next, then goes to "next". A player node waits for a choice:
// nodeData.commentIndex picks the comment whose own "next" is followed. An action node raises
// OnActionNode, makes its call and goes on to "next" at once, or, with "pause": true, stays as a paused
// node until Next. A "next" that is missing, -1 or no node raises OnEnd; EndDialogue closes the dialogue.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace VIDE_Data
{
	public class Comment
	{
		public string text;
		public string extraData = "";
	}

	public static class VD
	{
		public class NodeData
		{
			public int nodeID;
			public bool isPlayer;
			public bool pausedAction;
			public int commentIndex;
			public string[] comments;
			public Comment[] creferences;
			public string[] extraData;
			public AudioClip[] audios;
			public Sprite sprite;
			public string tag = "";
			public Dictionary<string, object> extraVars;
		}

		class Line { public string text, extraData, audio; public int next = -1; }

		class Node
		{
			public int id, next = -1;
			public string type = "npc", tag = "", sprite, obj, method;
			public object param;
			public bool pause;
			public Dictionary<string, object> extraVars = new Dictionary<string, object>();
			public List<Line> lines = new List<Line>();
		}

		class Dialogue { public int start; public Dictionary<int, Node> nodes = new Dictionary<int, Node>(); }

		static readonly Dictionary<string, Dialogue> loaded = new Dictionary<string, Dialogue>();
		static Dialogue dialogue;
		static Node current;
		static int steps;

		public static Sprite[] spriteDatabase;
		public static AudioClip[] audioDatabase;
		public static bool isActive { get; private set; }
		public static NodeData nodeData { get; private set; }
		public static VIDE_Assign assigned { get; private set; }

		public static event Action<int> OnActionNode;
		public static event Action<NodeData> OnNodeChange;
		public static event Action<NodeData> OnEnd;
		public static event Action OnLoaded;

		// A fresh start of the app has no dialogue under way and no handlers.
		static VD() => Engine.Resetting += () => { EndDialogue(); assigned = null; OnActionNode = null; OnNodeChange = null; OnEnd = null; };

		/// <summary>Forgets what was read, so each dialogue is read afresh from its file when begun.</summary>
		public static void LoadDialogues()
		{
			loaded.Clear();
			OnLoaded?.Invoke();
		}

		/// <summary>Starts the assigned dialogue at overrideStartNode (or its start node); null when its file is missing.</summary>
		public static NodeData BeginDialogue(VIDE_Assign diagToLoad)
		{
			Dialogue d = Get(diagToLoad.assignedDialogue);
			if (d == null) { Debug.LogWarning("No dialogue " + diagToLoad.assignedDialogue); return null; }
			assigned = diagToLoad;
			dialogue = d;
			isActive = true;
			Enter(diagToLoad.overrideStartNode >= 0 ? diagToLoad.overrideStartNode : d.start);
			return nodeData;
		}

		public static void Next()
		{
			if (!isActive || current == null) return;
			Node n = current;
			if (n.type == "player")
				Enter(nodeData.commentIndex >= 0 && nodeData.commentIndex < n.lines.Count ? n.lines[nodeData.commentIndex].next : -1);
			else if (n.type != "action" && nodeData.commentIndex < n.lines.Count - 1)
			{
				nodeData.commentIndex++;
				OnNodeChange?.Invoke(nodeData);
			}
			else Enter(n.next);
		}

		public static void EndDialogue()
		{
			isActive = false;
			nodeData = null;
			current = null;
			dialogue = null;
		}

		static void Enter(int id)
		{
			while (isActive)
			{
				if (!dialogue.nodes.TryGetValue(id, out Node n))
				{
					current = null;
					OnEnd?.Invoke(nodeData);
					return;
				}
				current = n;
				nodeData = Data(n);
				int step = ++steps;
				if (n.type != "action")
				{
					OnNodeChange?.Invoke(nodeData);
					return;
				}
				OnActionNode?.Invoke(n.id);
				Act(n);
				if (!isActive || step != steps) return;
				if (n.pause) { nodeData.pausedAction = true; return; }
				id = n.next;
			}
		}

		static void Act(Node n)
		{
			if (string.IsNullOrEmpty(n.method)) return;
			GameObject target = n.obj != null ? GameObject.Find(n.obj) : assigned != null ? assigned.gameObject : null;
			if (target == null) { Debug.LogWarning("Action node " + n.id + ": no object " + n.obj); return; }
			foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
				Engine.CallByName(mb, n.method, n.param, out bool found);
		}

		/// <summary>A fresh copy for each visit, since the game rewrites comments and extraData in place.</summary>
		static NodeData Data(Node n)
		{
			return new NodeData
			{
				nodeID = n.id,
				isPlayer = n.type == "player",
				comments = n.lines.Select(l => l.text).ToArray(),
				creferences = n.lines.Select(l => new Comment { text = l.text, extraData = l.extraData }).ToArray(),
				extraData = n.lines.Select(l => l.extraData).ToArray(),
				audios = n.lines.Select(l => l.audio == null ? null : audioDatabase?.FirstOrDefault(a => a != null && a.name == l.audio)).ToArray(),
				sprite = n.sprite == null ? null : spriteDatabase?.FirstOrDefault(s => s != null && s.name == n.sprite),
				tag = n.tag,
				extraVars = new Dictionary<string, object>(n.extraVars),
			};
		}

		static Dialogue Get(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (loaded.TryGetValue(name, out Dialogue d)) return d;
			TextAsset file = Resources.Load<TextAsset>("Dialogues/" + name);
			if (file == null) return null;
			d = new Dialogue();
			using (JsonDocument doc = JsonDocument.Parse(file.text))
			{
				JsonElement root = doc.RootElement;
				if (root.TryGetProperty("start", out JsonElement s)) d.start = s.GetInt32();
				foreach (JsonElement e in root.GetProperty("nodes").EnumerateArray())
				{
					var n = new Node
					{
						id = e.GetProperty("id").GetInt32(),
						type = Str(e, "type") ?? "npc",
						tag = Str(e, "tag") ?? "",
						sprite = Str(e, "sprite"),
						obj = Str(e, "object"),
						method = Str(e, "method"),
						next = Int(e, "next"),
						pause = e.TryGetProperty("pause", out JsonElement p) && p.ValueKind == JsonValueKind.True,
						param = e.TryGetProperty("param", out JsonElement pa) ? Value(pa) : null,
					};
					if (e.TryGetProperty("extraVars", out JsonElement vars))
						foreach (JsonProperty v in vars.EnumerateObject()) n.extraVars[v.Name] = Value(v.Value);
					if (e.TryGetProperty("comments", out JsonElement cs))
						foreach (JsonElement c in cs.EnumerateArray())
							n.lines.Add(new Line { text = Str(c, "text") ?? "", extraData = Str(c, "extraData") ?? "", audio = Str(c, "audio"), next = Int(c, "next") });
					d.nodes[n.id] = n;
				}
			}
			return loaded[name] = d;
		}

		static string Str(JsonElement e, string key) => e.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
		static int Int(JsonElement e, string key) => e.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : -1;

		static object Value(JsonElement v)
		{
			switch (v.ValueKind)
			{
				case JsonValueKind.String: return v.GetString();
				case JsonValueKind.Number: return v.TryGetInt32(out int i) ? (object)i : v.GetSingle();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}

/// <summary>The dialogue an object holds: its name, where to start, and the name plate and sprites to fall back on.</summary>
public class VIDE_Assign : MonoBehaviour
{
	public string assignedDialogue = "";
	public string alias = "";
	public int overrideStartNode = -1;
	public Sprite defaultPlayerSprite { get; set; }
	public Sprite defaultNPCSprite { get; set; }

	public void AssignNew(string newDialogue)
	{
		assignedDialogue = newDialogue;
	}
}
