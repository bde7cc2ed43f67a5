// Working replacement for Jotunn's RequirementConfig: one ingredient of a recipe.
namespace Jotunn.Configs
{
    public class RequirementConfig
    {
        public string Item { get; set; }

        public int Amount { get; set; }

        public bool Recover { get; set; }
    }
}
