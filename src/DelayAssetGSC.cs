/*
 * Holds the script while CanvasManager reports an asset named AssetName. DoUpdate keeps the
 * command active for as long as AssetExists returns true, and the command ends once the asset is
 * gone.
 */
using System;

public class DelayAssetGSC : GameScriptCommand
{
    protected string AssetName;

    public DelayAssetGSC(string AN)
    {
        AssetName = AN;
    }

    protected override void Begin()
    {
    }

    protected override bool DoUpdate(float DT)
    {
        bool bAssetExists = CanvasManager.Instance.AssetExists(AssetName);

        return bAssetExists;
    }

    protected override void Finish()
    {
    }

    protected override Type GetCommandType()
    {
        return typeof(DelayGSC);
    }
}
