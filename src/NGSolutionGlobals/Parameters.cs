using System.Collections.Generic;

namespace NGSolutionGlobals
{
    /// <summary>
    /// An item of a scanner's parameter tree: a group or a parameter.
    /// </summary>
    public class ParameterItem
    {
        /// <summary>
        /// Gets or sets the item, a ParameterGroup or a Parameter.
        /// </summary>
        public object Item { get; set; }

        /// <summary>
        /// Gets or sets the kind of the item.
        /// </summary>
        public GlobalEnumerations.NGItemTypes ItemType { get; set; }
    }

    /// <summary>
    /// A group of parameters in a scanner definition.
    /// </summary>
    public class ParameterGroup
    {
        /// <summary>
        /// Initializes a new instance of the ParameterGroup class.
        /// </summary>
        public ParameterGroup()
        {
            this.StyleDict = new Dictionary<string, string>();
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the user interface type.
        /// </summary>
        public string UIType { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the path of the group in the tree.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the text id of the title.
        /// </summary>
        public int TitleTextID { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the text id of the description.
        /// </summary>
        public int DescriptionTextID { get; set; }

        /// <summary>
        /// Gets the style attributes by their name.
        /// </summary>
        public Dictionary<string, string> StyleDict { get; private set; }

        /// <summary>
        /// Gets or sets the groups and parameters of the group.
        /// </summary>
        public List<ParameterItem> Items { get; set; }
    }

    /// <summary>
    /// A parameter of a scanner definition.
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// Initializes a new instance of the Parameter class.
        /// </summary>
        public Parameter()
        {
            this.StyleDict = new Dictionary<string, string>();
            this.ParaValues = new Dictionary<string, ParameterValue>();
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the path of the parameter in the tree.
        /// </summary>
        public string AbsolutePath { get; set; }

        /// <summary>
        /// Gets or sets the permission.
        /// </summary>
        public string Permission { get; set; }

        /// <summary>
        /// Gets or sets the value type.
        /// </summary>
        public string ValueType { get; set; }

        /// <summary>
        /// Gets or sets the user interface type.
        /// </summary>
        public string UIType { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the text id of the title.
        /// </summary>
        public int TitleTextID { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the text id of the description.
        /// </summary>
        public int DescriptionTextID { get; set; }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        public ParameterValue DefaultValue { get; set; }

        /// <summary>
        /// Gets or sets the current value.
        /// </summary>
        public ParameterValue CurrentValue { get; set; }

        /// <summary>
        /// Gets or sets the data type of the options.
        /// </summary>
        public string DataType { get; set; }

        /// <summary>
        /// Gets the style attributes by their name.
        /// </summary>
        public Dictionary<string, string> StyleDict { get; private set; }

        /// <summary>
        /// Gets or sets the regular expression that validates a STRING value.
        /// </summary>
        public string RegExValidatorString { get; set; }

        /// <summary>
        /// Gets or sets the inline information: a STRING's info or a RANGE's measurement.
        /// </summary>
        public string InlineInfo { get; set; }

        /// <summary>
        /// Gets or sets the largest value of a RANGE.
        /// </summary>
        public int SpinnerMax { get; set; }

        /// <summary>
        /// Gets or sets the smallest value of a RANGE.
        /// </summary>
        public int SpinnerMin { get; set; }

        /// <summary>
        /// Gets or sets the step of a RANGE.
        /// </summary>
        public int SpinnerStep { get; set; }

        /// <summary>
        /// Gets the options of a list by their value.
        /// </summary>
        public Dictionary<string, ParameterValue> ParaValues { get; private set; }

        /// <summary>
        /// Gets or sets the raw group of the parameter's category.
        /// </summary>
        public RawParameterGroup ScannerParameterGroup { get; set; }
    }

    /// <summary>
    /// A value of a parameter with its caption.
    /// </summary>
    public class ParameterValue
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the caption.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Gets or sets the text id of the caption.
        /// </summary>
        public int CaptionTextID { get; set; }

        /// <summary>
        /// Gets or sets the group that depends on this option.
        /// </summary>
        public ParameterGroup DependentGroup { get; set; }
    }

    /// <summary>
    /// The parameters of one category.
    /// </summary>
    public class RawParameterGroup
    {
        /// <summary>
        /// Initializes a new instance of the RawParameterGroup class.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="title">The category's title.</param>
        public RawParameterGroup(string category, string title)
        {
            this.Category = category;
            this.Title = title;
            this.Parameters = new List<Parameter>();
        }

        /// <summary>
        /// Gets the category.
        /// </summary>
        public string Category { get; private set; }

        /// <summary>
        /// Gets the category's title.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// Gets the parameters of the category.
        /// </summary>
        public List<Parameter> Parameters { get; private set; }
    }
}
