using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ShowFPS : MonoBehaviour
{
	public Text text;
	
	void Start()
	{
		StartCoroutine(Show());
	}
	
	IEnumerator Show()//只运行时调用
	{
		while (true)
		{
			float avarage = 0;
			for (int i = 0; i < 10; i++)
			{
				// Mean of per-frame rates, not frames over elapsed time; zero deltaTime gives
				// Infinity.
				avarage += 1.0f / Time.deltaTime;
				yield return null;
				/*遇到yield return 暂停 Yield 指示符，为我们提供了一个一次展开或者暂停方法执行的快捷方式，
				可以在不同的执行点之间移动，并且不用构建一个显式状态机。
				只要这个方法中包含一个 Yield 指示符，它就变为一个迭代块。*/
			}
			text.text = (avarage / 10f).ToString();
		}
	}
}
