/// <summary>
/// Tracks flame-pillar progress in ObjectiveData: a negative target counts zig-zagged pillars,
/// while a positive one counts near misses for FLAME_NEARMISS objectives and kills for the rest.
/// The single-run flag picks between the current run's count alone and that count plus the running
/// total. Initialize reads target and flag from values and zeroes all six counters. A met check
/// zeroes the counters it compared, so progress toward the next completion starts from zero.
/// </summary>
public class FlameObjective : Objective {
	/// <summary>
	/// The sign picks the counter: -5 means 5 zig-zags, 5 means 5 near misses or kills.
	/// </summary>
	private int destroyTarget = 0;
	private bool singleRun = false;
	public FlameObjective(string name, ObjectiveType type, string description, params object[] values) : base(name, type, description, values) {}
	
	public override void Initialize () {
		base.Initialize ();
		this.destroyTarget = System.Convert.ToInt32(this.values[0]);
		this.singleRun = System.Convert.ToBoolean(this.values[1]);
		
		//Reset
		ObjectiveData.currentRun.pillarsZigZagged = 0;
		ObjectiveData.runningTotals.pillarsZigZagged = 0;
		ObjectiveData.currentRun.flamePillarsNearMiss = 0;
		ObjectiveData.runningTotals.flamePillarsNearMiss = 0;
		ObjectiveData.currentRun.flamePillarsKilled = 0;
		ObjectiveData.runningTotals.flamePillarsKilled = 0;
	}
	
	public override bool Check(ref string addendum, bool updateDisplay= false) 
	{
		base.Check(ref addendum, false);
		
		if(destroyTarget < 0) 
		{
			// This single-run zig-zag branch never sets the addendum.
			if (singleRun) //Only count things from the current run
			{
				if(ObjectiveData.currentRun.pillarsZigZagged >= -destroyTarget)
				{
					ObjectiveData.currentRun.pillarsZigZagged = 0;
		            return true;
		        }
				return false;
			}
			else //Count everything
			{
				if(ObjectiveData.currentRun.pillarsZigZagged  + ObjectiveData.runningTotals.pillarsZigZagged >= -destroyTarget)
				{
					ObjectiveData.currentRun.pillarsZigZagged = 0;
					ObjectiveData.runningTotals.pillarsZigZagged = 0;
		            return true;
		        }
				if(updateDisplay)
				{
					// Example: target -5 with 2 this run and 1 in totals gives " (2 to go)".
					addendum = " (" + (-destroyTarget - (ObjectiveData.currentRun.pillarsZigZagged + ObjectiveData.runningTotals.pillarsZigZagged)) + " to go)";
				}
				return false;
			}
		}
		else 
		{
			if (singleRun) //Only count things from the current run
			{
				if (type == ObjectiveType.FLAME_NEARMISS)
				{
					if(ObjectiveData.currentRun.flamePillarsNearMiss >= destroyTarget)
					{
						ObjectiveData.currentRun.flamePillarsNearMiss = 0;
			            return true;
			        }
				}
				else 
				{
					if(ObjectiveData.currentRun.flamePillarsKilled >= destroyTarget)
					{
						ObjectiveData.currentRun.flamePillarsKilled = 0;
			            return true;
			        }
				}
				return false;
			}
			else //Count everything
			{
				if (type == ObjectiveType.FLAME_NEARMISS)
				{
					if(ObjectiveData.currentRun.flamePillarsNearMiss  + ObjectiveData.runningTotals.flamePillarsNearMiss >= destroyTarget)
					{
						ObjectiveData.currentRun.flamePillarsNearMiss = 0;
						ObjectiveData.runningTotals.flamePillarsNearMiss = 0;
			            return true;
			        }
				}
				else 
				{
					if(ObjectiveData.currentRun.flamePillarsKilled  + ObjectiveData.runningTotals.flamePillarsKilled >= destroyTarget)
					{
						ObjectiveData.currentRun.flamePillarsKilled = 0;
						ObjectiveData.runningTotals.flamePillarsKilled = 0;
			            return true;
			        }
				}
				// This addendum is set whether or not updateDisplay is set.
				if(type == ObjectiveType.FLAME_NEARMISS)
				{
					addendum = " (" + (destroyTarget - (ObjectiveData.currentRun.flamePillarsNearMiss + ObjectiveData.runningTotals.flamePillarsNearMiss)) + " to go)";
				}
				else
				{
					addendum = " (" + (destroyTarget - (ObjectiveData.currentRun.flamePillarsKilled + ObjectiveData.runningTotals.flamePillarsKilled)) + " to go)";
				}
				return false;
			}
		}
	}
}
