/// <summary>
/// A timeline driven by mission events: an event that names one of its states applies that state's setup.
/// </summary>
public class MissionTimeline : Timeline{

	public override void HookUp(){
		MissionManager.get.MissionEvent += Signal;
	}

	public override void ChangeState(string state){
		SetupState(state);
	}
}
