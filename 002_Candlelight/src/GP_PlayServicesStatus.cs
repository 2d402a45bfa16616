/// <summary>
/// Service availability codes, whose values are not in declaration order; UPDATING, for example, is
/// 18.
/// </summary>
public enum GP_PlayServicesStatus {
	SUCCESS                          = 0,
	SERVICE_MISSING                  = 1,
	SERVICE_UPDATING                 = 18,
	SERVICE_VERSION_UPDATE_REQUIRED  = 2,
	SERVICE_DISABLED                 = 3,
	SERVICE_INVALID                  = 9,
}
