/*
 * Holds a purchase's raw JSON and signature together with its parsed PayloadJSON form. The
 * two-argument constructor builds the parsed form with LitJson's JsonMapper, while the
 * three-argument one takes it ready-made.
 */
using UnityEngine;

public class PurchasePayload
{
    public string Json { get; private set; }
    public string Signature { get; private set; }
    public PayloadJSON ParsedJson { get; private set; }

    public PurchasePayload()
    {
    }

    public PurchasePayload(string json, string signature)
    {
        Json = json;
        Signature = signature;
        ParsedJson = LitJson.JsonMapper.ToObject<PayloadJSON>(Json);
    }

    public PurchasePayload(string json, string signature, PayloadJSON parsedJson)
    {
        Json = json;
        Signature = signature;
        ParsedJson = parsedJson;
    }
}
