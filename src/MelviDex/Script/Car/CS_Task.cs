/*
 * Holds one airplane's service tasks in parallel arrays indexed by the task constants. m_Tasks is
 * the target amount, m_Currs the progress and m_Completed the finish flag. Init must run first: it
 * sizes the arrays, fills the targets and loads display names from the language data. Tutorial
 * levels get one fixed task; other levels get random tasks from the current mission's ratios.
 * myUpdate marks tasks done as progress reaches target, and sets m_TaskAllCompleted once the
 * completed nonzero tasks reach m_TaskCount.
 */
using UnityEngine;

public class CS_Task : MonoBehaviour {
	
	public const int PASSAGER = 0;
	public const int CARGO_S = 1;
	public const int CARGO_L = 2;
	public const int FOOD = 3;
	public const int OIL = 4;
	public const int RECOVER = 5;
	public const int DEICE = 6;
	public const int PUSHBACK = 7;
	public const int UNLOAD_S = 8;
	public const int UNLOAD_L = 9;
	/// <summary>
	/// Sizes the per-task arrays, whose indexes are the constants 0 to 9 above.
	/// </summary>
	public const int MAX_TASK = 10;
	public const int MAX_REPAIR = 2;
	public float[] m_Tasks;
	public float[] m_Currs;
	public float[] m_Taken;
	/// <summary>
	/// One entry per repair slot: 0 means empty, otherwise a type of 1 or 2 from
	/// GetRandomRepairType.
	/// </summary>
	public int[] m_RepairType;
	public bool[] m_Completed;
	public string[] m_TaskName;
	public int m_TaskCount;
	public int m_TaskCompletedCount;
	public bool m_TaskAllCompleted;
	
	public CS_Cargo.LogistcType m_LogisticType;
	
	public void Init()
	{
		m_Tasks = new float[MAX_TASK];
		m_Currs = new float[MAX_TASK];
		m_Taken = new float[MAX_TASK];
		m_Completed = new bool[MAX_TASK];
		m_RepairType = new int[MAX_REPAIR];
		InitTasks();
		
		// GetTaskName reads entries 0 to 7 of this array, so the language data must list at least
		// eight task names in that order.
		System.Xml.XmlNodeList nodeList = CS_GameData.FindLanuageNodeList("/gamemain/taskname");
		m_TaskName = new string[nodeList.Count];
		for(int i=0;i<nodeList.Count;i++)
		{
			m_TaskName[i] = nodeList[i].FirstChild.Value;
		}
	}
	
	private void InitTutorialTask()
	{
		switch(CS_GameData.g_TutorialLv)
		{
		case 1:
				m_Tasks[PUSHBACK] 	= 1;
				break;
		case 2:
				m_Tasks[PASSAGER] 	= 500;
			break;
		case 3:
				m_Tasks[CARGO_S] 	= 1;
				break;
		case 4:
				// Tutorial level 4, and any level without a case, sets no target, yet m_TaskCount
				// below is still 1.
				break;
		case 5:
				m_Tasks[OIL] 	    = 217;
				break;
		case 6:
				m_Tasks[FOOD] 		= 250;
				break;
		case 7:
				m_Tasks[DEICE] 		= 1;
				break;
		}
		
		// Fixed at 1 instead of counted, and pushback is not added for tutorials because InitTasks
		// returns early.
		m_TaskCount = 1;
		
		
	}
	private void InitTasks()
	{
		if(CS_GameData.g_TutorialLv > 0)
		{
			InitTutorialTask();
			return;
		}
		int repairRatio = UnityEngine.Random.Range(0,100);
		int rainRatio = UnityEngine.Random.Range(0,100);
		CS_Mission mission = CS_GameData.g_MissionConsts.GetMissionConst(CS_GameData.g_CurrMissionIndex);
		// A roll of 0 to 99 below the ratio means repair: with m_RepairRatio 30, 30 of the 100
		// outcomes give true.
		bool hasrepair = repairRatio<mission.m_RepairRatio?true:false;
		bool hasrain   = rainRatio<mission.m_DeiceRatio?true:false;
		
		if(this.GetComponent<CS_Airplane>().m_Emergency)
		{
			// The integer upper bound is exclusive, so an emergency gets 1 or 2 tasks.
			int length = UnityEngine.Random.Range(1,3);
			int[] types = new int[7] {PASSAGER,CARGO_S,CARGO_L,FOOD,OIL,RECOVER,DEICE};
			for(int i=0;i<length;i++)
			{
				int idx = Random.Range(0,types.Length);
				// A picked type is marked -1, and i-- repeats the pick, so the tasks are distinct.
				// The loop ends because at most 2 of the 7 types are needed.
				if(types[idx] >= 0)
				{
					m_Tasks[types[idx]] = 1;
					types[idx] = -1;
				}
				else
				{
					i--;
				}
					
			}

		}
		else
		{
			CS_Airplane plane = this.GetComponent<CS_Airplane>();
			if(plane.m_Type == (int)CS_Mission.eFlyType.FLYTYPE_INTERNATIONAL)
			{
				// International flights get only de-icing, when it rains, and catering, plus
				// pushback below.
				m_Tasks[DEICE] = hasrain?1:0;
				m_Tasks[FOOD]  = 1;
			}
			else
			{
				RandomCargos(mission,hasrepair);
				m_Tasks[PASSAGER] = 1;
				m_Tasks[FOOD]     = 1;
				m_Tasks[OIL]      = 1;
				
				m_Tasks[DEICE] = hasrain?1:0;
				// RECOVER's target is the number of repair items, 1 or 2, and RandomRepair fills
				// that many slots.
				m_Tasks[RECOVER] = hasrepair?GetRandomRepairAmount():0;
				if(hasrepair)RandomRepair();
			}
		}
		m_Tasks[PUSHBACK] = 1;
		// Counts only targets above zero, matching myUpdate, which counts only those toward
		// completion.
		m_TaskCount = GetTaskCount();
		
	}
	
	private void RandomCargos(CS_Mission mission,bool repair)
	{
		// extraCargo is -1, 0 or 1. With 4 cargos per airplane and extra 1, total is 5; small is
		// drawn from 0 to 4 and large takes the rest, so small 3 gives large 2.
		int extraCargo = UnityEngine.Random.Range(-1,1+1);
		int logisticRatio = UnityEngine.Random.Range(0,100);
		int totalCargo = mission.m_CargoAmountForEachAirplane + extraCargo;
		int small = UnityEngine.Random.Range(0,totalCargo);
		int large = totalCargo - small;
		
		int idx_S,idx_L;
		// A repair flight always loads cargo to the gate instead of unloading.
		if(logisticRatio < 50 || repair)
		{
			idx_S = CARGO_S;
			idx_L = CARGO_L;
			m_LogisticType = CS_Cargo.LogistcType.TO_GATE;
		}
		else
		{
			idx_S = UNLOAD_S;
			idx_L = UNLOAD_L;
			m_LogisticType = CS_Cargo.LogistcType.TO_CENTER;
		}
		m_Tasks[idx_S] = small;
		m_Tasks[idx_L] = large;
	}
	
	private void RandomRepair()
	{
		// m_Tasks[RECOVER] is at most MAX_REPAIR, so i stays within m_RepairType.
		for(int i=0;i<m_Tasks[RECOVER];i++)
		{
			m_RepairType[i] = GetRandomRepairType();
		}
	}
	
	private int GetRandomRepairType()
	{
		return UnityEngine.Random.Range(1,2+1);
		
	}
	
	private int GetRandomRepairAmount()
	{
		return UnityEngine.Random.Range(1,MAX_REPAIR+1);
	}
	
	private int GetTaskCount()
	{
		int amount = 0;
		for(int i=0;i<m_Tasks.Length;i++)
		{
			if(m_Tasks[i] > 0) amount++;
		}
		return amount;
	}
	
	public void myUpdate()
	{
		if(m_TaskAllCompleted)return;
		
		for(int i=0;i<MAX_TASK;i++)
		{
			if(m_Completed[i])continue;
			// A target of 0 is marked complete at once but adds nothing to m_TaskCompletedCount
			// and plays no sound.
			if(m_Currs[i] >= m_Tasks[i])
			{
				m_Completed[i] = true;
				if(m_Tasks[i] > 0)
				{
					m_TaskCompletedCount ++;
					audio.Play();
				}
			}
		}
		if(m_TaskCompletedCount >= m_TaskCount) m_TaskAllCompleted = true;
		
	}
	
	public string GetTaskName(int i)
	{
		switch(i)
		{
		case PASSAGER:
			return m_TaskName[0];
			break;
		case CARGO_S:
		case CARGO_L:
			return m_TaskName[1];
			break;
		case FOOD:
			return m_TaskName[2];
			break;
		case OIL:
			return m_TaskName[3];
			break;
		case RECOVER:
			return m_TaskName[4];
			break;
		case DEICE:
			return m_TaskName[5];
			break;
		case PUSHBACK:
			return m_TaskName[6];
			break;
		case UNLOAD_S:
		case UNLOAD_L:
			return m_TaskName[7];
			break;
		}
		return "ERROR";
	}
	
	public int GetTaskPersent(int i)
	{
		// Large and small cargo report one shared percentage. With small target 3 done 3 and large
		// target 2 done 1: (1+3)/(2+3)*100 = 80.
		if(i == CARGO_L || i==UNLOAD_L)
		{
			float val = 	(m_Currs[i] + m_Currs[i-1]) / 
						  	(m_Tasks[i] + m_Tasks[i-1]) * 100;
			return Mathf.FloorToInt(val);
		}
		else
		if(i == CARGO_S || i==UNLOAD_S)
		{
			float val = 	(m_Currs[i] + m_Currs[i+1]) / 
						  	(m_Tasks[i] + m_Tasks[i+1]) * 100;
			return Mathf.FloorToInt(val);
		}
		
	
		// Returns 0 when nothing is done, which also avoids a 0/0 division for a task with target
		// 0.
		if(m_Currs[i] == 0)return 0;
		float percent = m_Currs[i] / m_Tasks[i] * 100;
		
		return Mathf.FloorToInt(percent);
	}
	
	public string GetTaskPersentString(int i)
	{
		int persent = GetTaskPersent(i);
		// Pads to three digits, so 7 becomes "007%".
		return string.Format("{0:000}",persent) + "%";
	}
	
	public bool IsMinigameCompleted(int cartype)
	{
		switch(cartype)
		{
		case CS_CarBase.Type_PUSHBACK:
			return m_Completed[PUSHBACK];
		case CS_CarBase.Type_PASSAGER:
			return m_Completed[PASSAGER];
		case CS_CarBase.Type_CARGO:
				// Both loading tasks, both unloading tasks and repair must be complete. Unused
				// ones have target 0 and are marked complete on the first myUpdate.
				if(m_Completed[CARGO_L]&&
					m_Completed[CARGO_S]&&
					m_Completed[UNLOAD_S]&&
					m_Completed[UNLOAD_L]&&
					m_Completed[RECOVER]) return true;
				return false;
		case CS_CarBase.Type_TRANSPORTER:
				// Transporter cars have no task of their own, so they never count as completed.
				return false;
		case CS_CarBase.Type_FUEL:
			return m_Completed[OIL];
		case CS_CarBase.Type_CATERING:
			return m_Completed[FOOD];
		case CS_CarBase.Type_DEICE:
			return m_Completed[DEICE];
		}
		return false;
	}
	
	/// <summary>
	/// Empties the taken slot and shifts later entries down into empty ones. With [1,2], taking
	/// index 0 gives [0,2], then [2,0].
	/// </summary>
	public void TookRepairItem(int idx)
	{
		m_RepairType[idx] = 0;
		for(int i=m_RepairType.Length-1;i>0;i--)
		{
			if(m_RepairType[i-1] ==0)
			{
				m_RepairType[i-1] = m_RepairType[i];
				m_RepairType[i] = 0;
			}
		}
	}
	
	public bool GetTaskCompleted(int i)
	{
		// The paired cargo tasks count as complete only when both halves are.
		if(i == UNLOAD_L || i == CARGO_L)
		{
			if(m_Completed[i] &&
				m_Completed[i-1])
				return true;
			else
				return false;
		}
		if(i == UNLOAD_S || i == CARGO_S)
		{
			if(m_Completed[i] &&
				m_Completed[i+1])
				return true;
			else
				return false;
		}
		return m_Completed[i];
	}
}
