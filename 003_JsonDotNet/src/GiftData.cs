/*
 * One gift entry, whose diamonds key is read as an integer.
 */
using Newtonsoft.Json;

public class GiftData
{
    [JsonProperty("diamonds")]
    public int Diamonds { get; set; }
}
