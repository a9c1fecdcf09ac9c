/// <summary>
/// A void callback type that is handed one NetworkResult.
/// </summary>
public delegate void OnNetworkResult(NetworkResult result);
