/*
 * Enums shared by the scripts. Saved settings store them as numbers, so new values go at the end.
 */

public enum Units { METERS, FEET }

/// <summary>
/// How a speaker is placed: not yet placed, standing on the floor, or hung.
/// </summary>
public enum SubMode { None, GroundStack, Flown }

public enum PlayerMode { PLAY_MODE, UI_MODE, EDIT_TABLE_MODE, EDIT_SUB_MODE, EDIT_WALL_MODE }

public enum PlayerTool { PT_SELECT, PT_MOVE, PT_BUILD_SUB, PT_BUILD_WALL, PT_MOVING_SUB, PT_MOVING_WALL, PT_MUTE, PT_DELETE }

public enum SpeakerModel { SSP118, SSP121 }

/// <summary>
/// Filter shapes that ComplexVec.GetRespFunc can evaluate.
/// </summary>
public enum FilterType { None, ButterworthLP, ButterworthHP, LinkwitzRileyLP, LinkwitzRileyHP }
