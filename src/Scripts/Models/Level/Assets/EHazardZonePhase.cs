/// <summary>
/// Hazard zone phases by obstacle type; Invalid is zero and Max ends the list.
/// </summary>
public enum EHazardZonePhase
{
	Invalid = 0,
	Car,
	Copter,
	Pillar,
	RoadBlock,
	TrainFront,
	TrainBack,
	Interceptor,
	Chaser,
	Orb,
	Crate,
	Max
}
