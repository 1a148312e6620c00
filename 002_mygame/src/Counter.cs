namespace mygame
{
	/// <summary>
	/// 動作カウンタを保持するクラス
	/// </summary>
	class Counter
	{
		/// <summary>コンストラクタで生成する配列数</summary>
		private const int Length = 5;

		/// <summary>カウント動作を保持している配列</summary>
		private int[] Count;

		/// <summary>カウンタを静止させる動作を保持している配列</summary>
		public bool[] Stop;

		/// <summary>状態毎にカウンタを保持している配列</summary>
		public int[] State;

		/// <summary>
		/// Countをインデクサ
		/// </summary>
		/// <param name="i">添え字</param>
		/// <returns>Count[i]の内容</returns>
		public int this[int i]
		{
			get { return Count[i]; }
			set { Count[i] = value; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Counter()
		{
			Count = new int[Length];
			State = new int[Length];
			Stop = new bool[Length];
		}

		/// <summary>
		/// カウンタを動かす
		/// </summary>
		public void Inc()
		{
			// Only counters whose Stop flag is false advance, and each advances by one per call.
			for (int i = 0; i < Length; i++)
			{
				if (Stop[i] == false)
				{
					Count[i]++;
				}
			}
		}

		/// <summary>
		/// カウンタをリセット
		/// </summary>
		/// <param name="id">状態カウンタをリセットする</param>
		/// <param name="state">状態カウンタ内の値</param>
		public void Reset(int id, int state)
		{
			State[id] = state;
			Count[id] = 0;
		}

		/// <summary>
		/// 状態カウンタ内の値を書き換える
		/// </summary>
		public void Reset()
		{
			for (int i = 0; i < Length; i++)
			{
				Count[i] = 0;
				State[i] = 0;
			}
		}
	}
}
