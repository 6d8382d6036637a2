/// <summary>
/// One contact of a stroke: time, position, velocity and angular velocity of the ball.
/// </summary>
public class CollisionData
{
	public float Time { get; set; }
	public float PosX { get; set; }
	public float PosY { get; set; }
	public float PosZ { get; set; }
	public float VelX { get; set; }
	public float VelY { get; set; }
	public float VelZ { get; set; }
	public float AngVelX { get; set; }
	public float AngVelY { get; set; }
	public float AngVelZ { get; set; }
}
