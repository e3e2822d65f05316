/*
 * Data only: a title, a finishedEvent name, a list of inputs each with a name, a var and an
 * answer, and a list of buttons with event names, answer-check, scoring and autoHide settings.
 */
using System.Collections.Generic;

namespace QFramework.Example
{
	public class UIInputData : UIPanelData
	{
		public string title;

		public string finishedEvent;

		public List<InputData> inputs = new List<InputData>();

		public List<BtnData> btns = new List<BtnData>();

		public class InputData
        {
			public string name;
			public string var;
			public string answer;
		}

		public class BtnData
		{
			public string name;
			public string clickEvent;
			public bool checkAnswer;
			public string wrongLabel;
			public string wrongEvent;
			public int wrongCount;
			public string scoreStepName;
			public float rightScore;
			public float wrongScore;
			public float autoHide = -1;
		}
	}
}
