using System.Globalization;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Model;

namespace com.lordazo.shaqfu.CES.Components.Ai
{
	/// <summary>
	/// The Bieber boss. Bullet hell: every parameter group is one list of moves, each "move"
	/// parameter being "line;delay;attackDelay" over totalLines lines between zStart and zEnd;
	/// the lists are played in turn. Dance: the boss errs with CurrentWrongChance (percent,
	/// starting at danceWrongChanceInitial and rising by danceWrongChanceDelta), at most
	/// danceWrongCount times and only above danceWrongHpThreshold health. cutscene is played when
	/// the dance starts.
	/// </summary>
	public struct AIBieberComponent : IDefaultValueComponent, IParamGroupComponent
	{
		public int totalLines;
		public float zStart;
		public float zEnd;
		public string cutscene;
		public int danceWrongCount;
		public float danceWrongHpThreshold;
		public float danceWrongChanceInitial;
		public float danceWrongChanceDelta;

		public AIBieberState currentState;

		public SequenceList<SequenceList<AIBieberMovePattern>> PatternMovesList;

		public SequenceList<AIBieberMovePattern> CurrentMovePatternList { get; set; }
		public AIBieberMovePattern CurrentMovePattern { get; set; }
		public float CurrentDelay { get; set; }
		public float CurrentAttackDelay { get; set; }
		public float CurrentWrongChance { get; set; }
		public int TotalWrongCount { get; set; }
		public bool IsBusy { get; set; }

		public void SetupParamGroups(ParametersGroupSL[] paramGroups)
		{
			PatternMovesList = new SequenceList<SequenceList<AIBieberMovePattern>>();
			foreach (ParametersGroupSL group in paramGroups)
			{
				SequenceList<AIBieberMovePattern> moves = new SequenceList<AIBieberMovePattern>();
				if (group.parameters != null)
				{
					foreach (ParameterValueSL param in group.parameters)
					{
						if (param.name != "move") continue;
						string[] data = param.GetString.Split(';');
						moves.Add(new AIBieberMovePattern
						{
							LineIndex = int.Parse(data[0]),
							Delay = data.Length > 1 ? float.Parse(data[1], CultureInfo.InvariantCulture) : 0f,
							AttackDelay = data.Length > 2 ? float.Parse(data[2], CultureInfo.InvariantCulture) : 0f
						});
					}
				}
				PatternMovesList.Add(moves);
			}
		}

		public void ApplyDefault(int entityIndex = -1)
		{
			if (PatternMovesList == null) PatternMovesList = new SequenceList<SequenceList<AIBieberMovePattern>>();
			currentState = AIBieberState.SimplePhase;
			ResetBulletHellPhase();
			ResetDancePhase();
		}

		/// <summary>
		/// The next bullet-hell phase starts with a fresh move list.
		/// </summary>
		public void ResetBulletHellPhase()
		{
			if (CurrentMovePatternList != null) CurrentMovePatternList.ResetIndex();
			CurrentMovePatternList = null;
			CurrentMovePattern = null;
			CurrentDelay = 0f;
			CurrentAttackDelay = 0f;
		}

		public void ResetDancePhase()
		{
			CurrentWrongChance = danceWrongChanceInitial;
			TotalWrongCount = 0;
		}
	}
}
