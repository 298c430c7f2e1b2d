/*
 * Response shape listing gifts under the key gifts, alongside the inherited error fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class GetGiftRequestData : ErrorData
{
    [JsonProperty("gifts")]
    public List<GiftData> Gifts;
}
