/// <summary>
/// Response status and error text. Without JsonProperty, Json.NET matches these by member name.
/// </summary>
public class ErrorData
{
    public string Error { get; set; }

    public int Status { get; set; }
}
