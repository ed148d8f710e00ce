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
			List<GameObject> found = FindAll(words[1]);
			if (n < 1 || n > found.Count)
				return "no object " + arg + "\n";
			return Click(found[n - 1]) ? "" : "nothing to touch at " + arg + "\n";
		};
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
