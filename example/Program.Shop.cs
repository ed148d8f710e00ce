// The start's part for the bank and the shop: a click on one of several same-named rows (the bank's
// packs), and in print whether the player pays, the boosters they hold and the store purchases
// waiting for payment.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static partial class Program
{
	static partial void ShopCommands(Dictionary<string, Func<string, string>> commands)
	{
		// pick N PATH: clicks the N-th (from 1) of the objects at PATH (a button or a toggle), where
		// rows of the same name repeat: the bank's third pack is
		// "pick 3 Canvas/Bank(Clone)/ContRuby/itemsContainerRubys/BankItem(Clone)/checkBuy".
		commands["pick"] = arg =>
		{
			string[] words = arg.Split(new[] { ' ' }, 2);
			int n = int.Parse(words[0], CultureInfo.InvariantCulture);
			string[] names = words[1].Split('/');
			List<GameObject> found = new List<GameObject>();
			foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>())
			{
				if (root.parent == null && root.name == names[0])
					AllBelow(root, names, 1, found);
			}
			if (n < 1 || n > found.Count)
				return "no object " + arg + "\n";
			foreach (Component c in found[n - 1].GetComponentsInChildren<Component>(true))
			{
				if (c.transform != found[n - 1].transform)
					continue;
				if (c is UnityEngine.UI.Toggle)
					((UnityEngine.UI.Toggle)c).OnPointerClick(null);
				else if (c is UnityEngine.UI.Button)
					((UnityEngine.UI.Button)c).OnPointerClick(null);
			}
			Engine.Run(0.5f);
			return "";
		};
	}

	static void AllBelow(Transform t, string[] names, int index, List<GameObject> found)
	{
		if (index == names.Length)
		{
			if (t.gameObject.activeInHierarchy)
				found.Add(t.gameObject);
			return;
		}
		foreach (Transform child in t)
		{
			if (child.name == names[index])
				AllBelow(child, names, index + 1, found);
		}
	}

	static partial void PrintShop(StringBuilder sb)
	{
		sb.AppendLine("paying: " + (global::Main.user.Pays ? "yes" : "no"));
		List<string> boosters = new List<string>();
		foreach (Booster booster in Booster.list)
			boosters.Add(booster.id + ":" + booster.count);
		sb.AppendLine("boosters: " + string.Join(" ", boosters));
		sb.AppendLine("store pending: " + string.Join(" ", Soomla.Store.SoomlaStore.Pending));
	}
}
