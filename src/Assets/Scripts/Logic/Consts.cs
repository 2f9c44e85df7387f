public static class Consts {
	//gravity, the same as the physics engine's
	public const float ACCEL = -9.81f;

	//the sand court: 8 wide (x), 16 long (z), centred on the origin
	public const float GROUND_WIDTH = 8f;
	public const float GROUND_HEIGHT = 16f;

	//players keep x within these
	public const float PLAYER_MIN_X = -4f;
	public const float PLAYER_MAX_X = 4f;
}
