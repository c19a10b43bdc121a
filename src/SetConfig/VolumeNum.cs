/*
 * Volume channels: VolumeBGM 0, VolumeSE 1 and VolumeENVIRONMENT 2.
 */
namespace SetConfig {
public enum VolumeNum
{
	VolumeBGM,
	VolumeSE,
	VolumeENVIRONMENT
}
}
