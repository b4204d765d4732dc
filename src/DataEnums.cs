namespace EllaLor
{
    // Names of the player's timed buffs on the server
    public enum DDBObjectType
    {
        buff_spboost,
        buff_speedboost,
        buff_autospell
    }

    public enum TransactionType
    {
        PROGRESSREWARD
    }

    // Sprite keys the tutorial shows
    public enum DefinedResourcesKeyType
    {
        pickaxe_ironpickaxe,
        material_iron,
        axe_ironaxe,
        material_lumber
    }
}
