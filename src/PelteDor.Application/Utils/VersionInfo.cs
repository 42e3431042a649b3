namespace PelteDor.Application.Utils;

/// <summary>
/// 버전 정보 클래스.
/// </summary>
public class VersionInfo
{
    /// <summary>앱 버전 (예: "1.2.3")</summary>
    public string Version { get; set; } = "unknown";

    /// <summary>빌드 날짜 (예: "2026-03-08")</summary>
    public string Built { get; set; } = "unknown";
}
