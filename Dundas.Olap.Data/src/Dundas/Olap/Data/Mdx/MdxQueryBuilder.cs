/*
 * Builds an MDX SELECT statement as a string from axis descriptors, a cube name and an optional
 * slicer axis. GetCommandText is the entry point: it stores the schema and the non-empty flag in
 * fields, then asks GetMdxForAxisDescriptor for each axis's text. That method gets the base set
 * from GenerateMdxAxisExpression, or gets a tuple from GenerateMdxAxis for the slicer. It then
 * passes the result through GenerateMdxAxisFilter, which wraps it in FILTER, top/bottom and ORDER
 * calls, and finally adds Non Empty. The per-dimension text comes from
 * GetMdxForDimensionDescriptor, which handles named sets, single slicer members, whole dimensions,
 * levels and explicit member lists.
 */
using System;


namespace Dundas.Olap.Data.Mdx
{
	/// <summary>
	/// MdxQueryBuilder class
	/// </summary>
	public class MdxQueryBuilder
	{
		/// <summary>
		/// Read only by GetMdxForDimensionDescriptor to resolve named sets. When it is null, a
		/// dimension's named-set flag is ignored and the dimension's own name, level and members
		/// are used.
		/// </summary>
		private CubeDataSchema _cubeDataSchema;

		/// <summary>
		/// Overwritten at the start of every GetCommandText call, so the initial value never
		/// reaches the generated text.
		/// </summary>
		private bool _nonEmptyCellsOnly = true;
		/// <summary>
		/// When false, every slicer dimension must carry exactly one member, otherwise
		/// GetMdxForDimensionDescriptor throws.
		/// </summary>
		private bool _supportsMultipleSlicerMemberSelection = true;

				
		/// <summary>
		/// Leaves multiple slicer members allowed, because the field initialiser sets it to true.
		/// </summary>
		public MdxQueryBuilder()
		{
		}

		/// <summary>
		/// MdxQueryBuilder constructor.
		/// </summary>
		/// <param name="supportsMultipleSlicerMemberSelection">Boolean value representing if multiple 'slicer' members are supported in the CellSet.</param>
		public MdxQueryBuilder(bool supportsMultipleSlicerMemberSelection)
		{
			_supportsMultipleSlicerMemberSelection = supportsMultipleSlicerMemberSelection;
		}


		/// <summary>
		/// Generates the mdx query using a specified cube, requested axes and a slicer axis, returning the mdx query string.
		/// </summary>
		/// <param name="cubeDataSchema">CubeDataSchema object to use when creating the mdx query.</param>
		/// <param name="requestedAxes">AxisDescriptorCollection representing the requested axes to be used in the mdx query.</param>
		/// <param name="slicerAxis">AxisDescriptor representing the slicer axis to be used in the mdx query.</param>
		/// <param name="cubeName">String value representing the current cube being queried.</param>
		/// <param name="nonEmptyCellsOnly">Boolean value representing if the mdx query should only return non-empty cells.</param>
		/// <returns>Mdx query string.</returns>
		public virtual string GetCommandText(CubeDataSchema cubeDataSchema, AxisDescriptorCollection requestedAxes, 
			AxisDescriptor slicerAxis, string cubeName, bool nonEmptyCellsOnly)
		{
			// These fields must be set before any helper runs, because the helpers read them
			// instead of taking parameters.
			_nonEmptyCellsOnly = nonEmptyCellsOnly;
			_cubeDataSchema = cubeDataSchema;

			string cmdText = "SELECT ";

			if (requestedAxes != null && requestedAxes.Count > 0)
			{
				// Counts only axes that produced text, so an axis with empty text takes no name
				// and later axes move down one position.
				int axisCount = 0;
				string axisText;
				foreach (AxisDescriptor axisDescriptor in requestedAxes)
				{

					axisText = this.GetMdxForAxisDescriptor(axisDescriptor, false);

					if (axisText.Length != 0)
					{
						if (axisCount > 0)
						{
							cmdText = cmdText + ",";
						}

						// For example, a single axis on dimension Time with no level, members or
						// sorting becomes "[Time].[All]", then "{ [Time].[All] }", and is appended
						// as "Non Empty { [Time].[All] } ON Columns".
						cmdText = cmdText + " " + axisText + " ON " + this.GenerateMdxAxisName(axisCount);

						axisCount++;
					}

				}
			}

			// Brackets are always added around the cube name, so callers pass the bare name; a
			// name that is already bracketed would be bracketed twice.
			cmdText = cmdText + " FROM [" + cubeName + "]";

			// The WHERE clause is written only when the slicer has dimensions and its generated
			// text is not empty.
			if (slicerAxis != null && slicerAxis.Dimensions.Count > 0)
			{
				string slicerAxisMdx = this.GetMdxForAxisDescriptor(slicerAxis, true);
				if (slicerAxisMdx.Length > 0)
				{
					cmdText = cmdText + " WHERE " + slicerAxisMdx;
				}
			}

			return cmdText;
		}


		/// <summary>
		/// Generates the mdx expression for a specified axis.
		/// </summary>
		/// <param name="axis">AxisDescriptor for the current axis.</param>
		/// <param name="slicerDimensions">Boolean value that specifies if the axis being processed is a slicer axis.</param>
		/// <returns>Mdx expression for the specified axis.</returns>
		private string GetMdxForAxisDescriptor(AxisDescriptor axis, bool slicerDimensions)
		{
			string axisMdx = string.Empty;

			// The slicer uses the tuple form with full member selection, while other axes use the
			// nested set form.
			if (slicerDimensions)
			{
				axisMdx = this.GenerateMdxAxis(axis);
			}
			else
			{
				axisMdx = this.GenerateMdxAxisExpression(axis);
			}

			// Filtering, top/bottom and sorting are applied to slicer and normal axes alike.
			axisMdx = this.GenerateMdxAxisFilter(axis, axisMdx);

			// Non Empty is never applied to the slicer. Text already starting with "{" is not
			// wrapped again, but FILTER, ORDER and top/bottom output (which starts with a space)
			// always gets braces.
			if (_nonEmptyCellsOnly && !slicerDimensions)
			{
				if (!axisMdx.StartsWith("{"))
				{
					axisMdx = "{ " + axisMdx + " }";
				}

				axisMdx = "Non Empty " + axisMdx;
			}

			return axisMdx;
		}



		/// <summary>
		/// Generates the mdx string for filtering an axis.
		/// </summary>
		/// <param name="axis">AxisDescriptor for the current axis.</param>
		/// <param name="axisMdx">Current mdx expression representing the current axis.</param>
		/// <returns>Mdx for filtering the specified axis.</returns>
		private string GenerateMdxAxisFilter(AxisDescriptor axis, string axisMdx)
		{
			// The stages run in a fixed order: FILTER is innermost, then top/bottom, then ORDER
			// outermost. Each stage wraps the current axisMdx and stores the result back into it.
			MemberSortingAndFiltering memberSortingAndFiltering = axis.SortingAndFiltering;

			if (memberSortingAndFiltering.IsSortedOrFiltered())
			{

				string cmdExpression = string.Empty;


				// A filter is written only when both a condition and a filter measure are set;
				// otherwise FilterValue is ignored.
				if (memberSortingAndFiltering.FilterCondition != FilterCondition.None && memberSortingAndFiltering.FilterMeasure.Length > 0)
				{
					cmdExpression = cmdExpression + "FILTER(" + axisMdx;


					if (memberSortingAndFiltering.FilterCondition != FilterCondition.In && memberSortingAndFiltering.FilterCondition != FilterCondition.Out)
					{
						// Simple comparisons test the measure's current member against FilterValue
						// using the operator from GenerateMdxCondition, for example ">" followed
						// by " 100".
						cmdExpression = cmdExpression + ", (" + GenerateMdxMemberName(memberSortingAndFiltering.FilterMeasure) + ".currentmember)";
						cmdExpression += this.GenerateMdxCondition(memberSortingAndFiltering.FilterCondition);
						cmdExpression = cmdExpression + " " + memberSortingAndFiltering.FilterValue.ToString();
					}
					else
					{

						cmdExpression = cmdExpression + ", (" + GenerateMdxMemberName(memberSortingAndFiltering.FilterMeasure) + ".currentmember)";

						// In and Out are expanded into two comparisons. With In, FilterValue 10
						// and FilterValue2 20, the test is ">= 10 AND <= 20". With Out, the same
						// values give "< 10 OR > 20".
						FilterCondition filterCondition = (memberSortingAndFiltering.FilterCondition == FilterCondition.In) ? FilterCondition.GreatherThanOrEqual : FilterCondition.LessThan;
						cmdExpression += this.GenerateMdxCondition(filterCondition);
						cmdExpression = cmdExpression + " " + memberSortingAndFiltering.FilterValue.ToString();
						string mdxLogicalCondition = (memberSortingAndFiltering.FilterCondition == FilterCondition.In) ? " AND " : " OR ";

						cmdExpression = cmdExpression + mdxLogicalCondition + "(" + GenerateMdxMemberName(memberSortingAndFiltering.FilterMeasure) + ".currentmember)";
						filterCondition = (memberSortingAndFiltering.FilterCondition == FilterCondition.In) ? FilterCondition.LessThanOrEqual : FilterCondition.GreatherThan;
						cmdExpression += this.GenerateMdxCondition(filterCondition);
						cmdExpression = cmdExpression + " " + memberSortingAndFiltering.FilterValue2.ToString();

					}

					cmdExpression += ")";

					axisMdx = cmdExpression;
				}


				// When several dimensions are involved and the hierarchy is kept, top/bottom is
				// written inside GenerateMdxAxisExpression instead. That method may already have
				// set FilterTopBottomBreaksHierarchy, and this check sees the changed value.
				if (memberSortingAndFiltering.FilterTopBottomBreaksHierarchy || axis.Dimensions.Count == 1)
				{
					if (memberSortingAndFiltering.FilterTopBottomType != FilterTopBottomType.None && memberSortingAndFiltering.FilterTopBottomMeasure.Length > 0)
					{

						// For example, Top with Value, a limit of 10 and measure Sales gives "
						// TOPCOUNT(X, 10, [Sales])", where X is the text built so far.
						cmdExpression = " " + this.GenerateMdxTopBottomOperation(memberSortingAndFiltering.FilterTopBottomType, memberSortingAndFiltering.FilterTopBottomValueType);
						cmdExpression = cmdExpression + "(" + axisMdx;
						cmdExpression = cmdExpression + ", " + memberSortingAndFiltering.FilterTopBottomValue.ToString();
						cmdExpression = cmdExpression + ", " + GenerateMdxMemberName(memberSortingAndFiltering.FilterTopBottomMeasure);

						cmdExpression += ")";

						axisMdx = cmdExpression;
					}
				}




				// Sorting needs both a sort order and a sort measure, and it is applied last so
				// the ordering is done on the already filtered and limited set.
				if (memberSortingAndFiltering.SortOrder != MemberSortOrder.None && memberSortingAndFiltering.SortMeasure.Length > 0)
				{
					cmdExpression = "ORDER(" + axisMdx;
					cmdExpression = cmdExpression + ", (" + GenerateMdxMemberName(memberSortingAndFiltering.SortMeasure) + ".currentmember)";
					cmdExpression = cmdExpression + ", " + this.GenerateMdxSortOrder(memberSortingAndFiltering);

					cmdExpression += ")";

					axisMdx = cmdExpression;
				}

				// After any stage has run, cmdExpression holds the same text as axisMdx. It is
				// empty only when no stage applied.
				if (cmdExpression.Length == 0)
				{
					return axisMdx;
				}
				return cmdExpression;
			}

			return axisMdx;
		}


		/// <summary>
		/// Generates the mdx condition for filtering.
		/// </summary>
		/// <param name="filterCondition">FilterCondtion that represents the filtering condition to use in the mdx.</param>
		/// <returns>Mdx string condition representation of the FilterCondition enumeration value.</returns>
		private string GenerateMdxCondition(FilterCondition filterCondition)
		{
			// Any condition not listed here returns an empty string. In and Out are mapped to
			// these operators by the caller before it gets here.
			if (filterCondition == FilterCondition.Equal)
			{
				return "=";
			}
			else if (filterCondition == FilterCondition.NotEqual)
			{
				return "<>";
			}
			else if (filterCondition == FilterCondition.LessThanOrEqual)
			{
				return "<=";
			}
			else if (filterCondition == FilterCondition.GreatherThan)
			{
				return ">";
			}
			else if (filterCondition == FilterCondition.GreatherThanOrEqual)
			{
				return ">=";
			}
			else if (filterCondition == FilterCondition.LessThan)
			{
				return "<";
			}

			return string.Empty;
		}

		/// <summary>
		/// Generates the mdx expression for top / bottom filtering.
		/// </summary>
		/// <param name="filterTopBottomType">FilterTopBottomType used for top/bottom filtering, Top or Bottom.</param>
		/// <param name="filterTopBottomValueType">FilterTopBottomValueType used for top/bottom filtering, Value or Percentage.</param>
		/// <returns>Mdx expression for top/bottom filtering.</returns>
		private string GenerateMdxTopBottomOperation(FilterTopBottomType filterTopBottomType, FilterTopBottomValueType filterTopBottomValueType)
		{
			// The operator name depends on both the direction and whether the limit is a count or
			// a percentage. Any other combination returns an empty string.
			if (filterTopBottomType == FilterTopBottomType.Top && filterTopBottomValueType == FilterTopBottomValueType.Value)
			{
				return "TOPCOUNT";
			}
			else if (filterTopBottomType == FilterTopBottomType.Top && filterTopBottomValueType == FilterTopBottomValueType.Percentage)
			{
				return "TOPPERCENT";
			}
			else if (filterTopBottomType == FilterTopBottomType.Bottom && filterTopBottomValueType == FilterTopBottomValueType.Value)
			{
				return "BOTTOMCOUNT";
			}
			else if (filterTopBottomType == FilterTopBottomType.Bottom && filterTopBottomValueType == FilterTopBottomValueType.Percentage)
			{
				return "BOTTOMPERCENT";
			}

			return string.Empty;
		}

		/// <summary>
		/// Generates the mdx expression for a normal axis.
		/// </summary>
		/// <param name="axisDescriptor">AxisDescriptor to use when generating the mdx.</param>
		/// <returns>Mdx expression for the specified axis.</returns>
		private string GenerateMdxAxis(AxisDescriptor axisDescriptor)
		{
			// Used only for the slicer. Every dimension is generated with full member selection
			// and the results are joined into one parenthesised tuple. For example, two
			// single-member dimensions give "((A), (B))", and one gives "((A))".
			string axisMdx = string.Empty;

			if (axisDescriptor.Dimensions.Count == 1)
			{
				axisMdx = "(" + this.GetMdxForDimensionDescriptor(axisDescriptor.Dimensions[0], true) + ")";
			}
			else
			{
				int dimensionCount = 0;
				axisMdx += "(";
				foreach (DimensionDescriptor dimensionDescriptor in axisDescriptor.Dimensions)
				{

					if (dimensionCount > 0)
					{
						axisMdx += ", ";
					}


					axisMdx += this.GetMdxForDimensionDescriptor(dimensionDescriptor, true);

					dimensionCount++;
				}

				axisMdx += ")";
			}

			return axisMdx;
		}

		/// <summary>
		/// Generates the mdx expression for an axis.
		/// </summary>
		/// <param name="axisDescriptor">AxisDescriptor to use when generating the mdx.</param>
		/// <returns>Mdx expression for the specified axis.</returns>
		private string GenerateMdxAxisExpression(AxisDescriptor axisDescriptor)
		{
			// A single dimension yields its own text unchanged. Several dimensions are nested so
			// that each dimension except the last opens a "CrossJoin(" wrapper around the ones after
			// it.
			string axisMdx = string.Empty;

			if (axisDescriptor.Dimensions.Count == 1)
			{
				axisMdx += this.GetMdxForDimensionDescriptor(axisDescriptor.Dimensions[0], false);
			}
			else if (axisDescriptor.Dimensions.Count > 1)
			{

				// If the second-to-last dimension is exactly "[Measures]", the flag is set on the
				// caller's descriptor, so the change lasts beyond this call. This moves the
				// top/bottom step into GenerateMdxAxisFilter. A name written as "Measures" without
				// brackets does not match.
				if (!axisDescriptor.SortingAndFiltering.FilterTopBottomBreaksHierarchy && axisDescriptor.Dimensions.Count > 1)
				{
					DimensionDescriptor topLevelDim = axisDescriptor.Dimensions[axisDescriptor.Dimensions.Count - 2];

					if (topLevelDim.DimensionName == "[Measures]")
					{
						axisDescriptor.SortingAndFiltering.FilterTopBottomBreaksHierarchy = true;
					}

				}

				// The hierarchy-keeping top/bottom case builds the limit over the last dimension,
				// measured by the tuple of the second-to-last dimension's current member and the
				// measure. It then returns early and skips the generic nesting below.
				if (!axisDescriptor.SortingAndFiltering.FilterTopBottomBreaksHierarchy && axisDescriptor.SortingAndFiltering.FilterTopBottomType != FilterTopBottomType.None &&
					axisDescriptor.SortingAndFiltering.FilterTopBottomMeasure.Length > 0)
				{
					//end dimension
					DimensionDescriptor lastDimension = axisDescriptor.Dimensions[axisDescriptor.Dimensions.Count - 1];

					//topbottom dimension
					DimensionDescriptor topBottomDimension = axisDescriptor.Dimensions[axisDescriptor.Dimensions.Count - 2];



					// Generate repeats the limit for each member of the second-to-last dimension's set.
					string mdxTopBottomOverride = "Generate(" + GetMdxForDimensionDescriptor(topBottomDimension, false);
					mdxTopBottomOverride += ", CrossJoin({" + this.GenerateMdxDimensionName(topBottomDimension) + ".CurrentMember}, ";
					mdxTopBottomOverride += this.GenerateMdxTopBottomOperation(axisDescriptor.SortingAndFiltering.FilterTopBottomType, axisDescriptor.SortingAndFiltering.FilterTopBottomValueType);
					mdxTopBottomOverride += "(" + GetMdxForDimensionDescriptor(lastDimension, false);
					mdxTopBottomOverride += ", " + axisDescriptor.SortingAndFiltering.FilterTopBottomValue.ToString();
					mdxTopBottomOverride += ", (" + this.GenerateMdxDimensionName(topBottomDimension) + ".CurrentMember, ";
					mdxTopBottomOverride += this.GenerateMdxMemberName(axisDescriptor.SortingAndFiltering.FilterTopBottomMeasure) + "))))";


					int dimensionCount = 0;
					foreach (DimensionDescriptor dimensionDescriptor in axisDescriptor.Dimensions)
					{

						// The loop stops before the last two dimensions, because the override text
						// already covers them. With exactly two dimensions, no wrappers are
						// written.
						if (dimensionCount >= axisDescriptor.Dimensions.Count - 2)
						{
							break;
						}

						axisMdx += "CrossJoin(" + GetMdxForDimensionDescriptor(dimensionDescriptor, false) + ", ";

						dimensionCount++;
					}

					axisMdx += mdxTopBottomOverride;
					// One closing parenthesis is appended for each wrapper opened above: four
					// dimensions give two.
					dimensionCount = 1;

					for (; dimensionCount <= axisDescriptor.Dimensions.Count - 2; dimensionCount++)
					{
						axisMdx += ")";
					}

					return axisMdx;
				}


				int dimensionIndex = 0;

				foreach (DimensionDescriptor dimensionDescriptor in axisDescriptor.Dimensions)
				{
					// Every dimension except the last opens a wrapper, and the last is written
					// bare.
					if (dimensionIndex < axisDescriptor.Dimensions.Count - 1)
					{
						axisMdx += "CrossJoin(" + GetMdxForDimensionDescriptor(dimensionDescriptor, false) + ", ";
					}
					else
					{
						axisMdx += GetMdxForDimensionDescriptor(dimensionDescriptor, false);
					}



					dimensionIndex++;
				}

				// One ")" is appended for each dimension after the first.
				dimensionIndex = 1;

				for (; dimensionIndex < axisDescriptor.Dimensions.Count; dimensionIndex++)
				{
					axisMdx += ")";
				}
			}

			// An axis with no dimensions becomes "{ }". This gives GetCommandText non-empty text,
			// so such an axis is still named, and it becomes "Non Empty { }" when suppression is
			// on.
			if (axisMdx.Trim().Length == 0)
			{
				axisMdx = "{ }";
			}

			return axisMdx;
		}


		/// <summary>
		/// Generates the mdx expression for a sort order.
		/// </summary>
		/// <param name="memberSortingAndFiltering">MemberSortingAndFiltering that represents the current sort order information.</param>
		/// <returns>Mdx sort order expression.</returns>
		private string GenerateMdxSortOrder(MemberSortingAndFiltering memberSortingAndFiltering)
		{

			// Ascending and BreakHierarchyAsc give ASC, or BASC when the sort breaks the hierarchy.
			// Any other order falls through to DESC or BDESC. The None case is screened out by the caller.
			if (memberSortingAndFiltering.SortOrder == MemberSortOrder.Ascending || memberSortingAndFiltering.SortOrder == MemberSortOrder.BreakHierarchyAsc)
			{

				if (memberSortingAndFiltering.SortBreaksHierarchy)
				{
					return "BASC";
				}
				else
				{
					return "ASC";
				}

			}

			if (memberSortingAndFiltering.SortBreaksHierarchy)
			{
				return "BDESC";
			}

			return "DESC";

		}


		/// <summary>
		/// Generates the mdx expression for a dimension name.
		/// </summary>
		/// <param name="dimension">DimesionDescriptor object to use when generating the mdx.</param>
		/// <returns>Mdx to represent the specified dimension.</returns>
		private string GenerateMdxDimensionName(DimensionDescriptor dimension)
		{
			return this.GenerateMdxMemberName(dimension.DimensionName);
		}

		/// <summary>
		///  Generates the mdx expression for a member name.
		/// </summary>
		/// <param name="memberName">Name of the member.</param>
		/// <returns>Mdx to represent the member name.</returns>
		private string GenerateMdxMemberName(string memberName)
		{
			// A name that starts with "[" is treated as already bracketed and is returned
			// unchanged. Otherwise it is wrapped, so "Sales" becomes "[Sales]".
			if (memberName.StartsWith("["))
			{
				return memberName;
			}
			return "[" + memberName + "]";
		}




		/// <summary>
		/// Generates the mdx expression that represents a member.
		/// </summary>
		/// <param name="dimension">DimensionDescriptor to use when generating the mdx.</param>
		/// <param name="fullMemberSelection">Boolean value that represents if mdx for all members should be generated.</param>
		/// <returns>Mdx to represent the member(s) from the dimension.</returns>
		private string GetMdxForDimensionDescriptor(DimensionDescriptor dimension, bool fullMemberSelection)
		{
			string expression = string.Empty;

			// The first named set whose name matches is returned verbatim, and the dimension's own
			// name, level and members are ignored. When no name matches, the method throws.
			if (dimension.IsNamedSetUsed && _cubeDataSchema != null)
			{
				foreach (NamedSet namedSet in _cubeDataSchema.NamedSets)
				{
					if (namedSet.Name == dimension.NamedSetName)
					{
						return namedSet.Expression;
					}
				}

				throw new InvalidOperationException("The NamedSetName: " + dimension.NamedSetName + " was not found in the NamedSets collection.");

			}


			// Every path that does not use a named set needs a dimension name, on slicer and
			// normal axes alike.
			if (dimension.DimensionName.Length == 0)
			{
				throw new InvalidOperationException("You must specify a valid DimensionName property to use when generating the mdx for the execution of a slicer axis");
			}

			//slicer axis - filter the result to a single member
			if (fullMemberSelection == true && (!_supportsMultipleSlicerMemberSelection || dimension.Members.Count == 1))
			{
				// With multiple slicer members unsupported, a member count of zero or two or more
				// throws. With support on, only a single member takes this branch, and larger
				// lists fall through to the set form below.
				if (!_supportsMultipleSlicerMemberSelection && dimension.Members.Count != 1)
				{
					throw new InvalidOperationException("You must only select a single member on the slicer axis.  Multiple member selection on the slicer axis is not supported by the current AdomdDataProvider.");
				}
				// Only the first member is used. For example, dimension Time and a member named Q1
				// with no unique name give "([Time].[Q1])".
				return "(" + this.GenerateMdxMemberName(dimension.DimensionName, dimension.Members[0]) + ")";
			}

			//we're selecting all member in a dimension, or at a specified level
			if (dimension.LevelName.Length == 0 && dimension.Members.Count == 0)
			{
				//all members
				expression = GenerateMdxDimensionName(dimension.DimensionName) + ".[All]";
			}
			else if (dimension.Members.Count == 0)
			{
				//level
				expression = this.GenerateMdxMemberName(dimension.DimensionName, dimension.LevelName) + ".Members";
			}
			else //Specific dimension members
			{
				// Reached only when Members is not empty. The earlier branches give "[Dim].[All]"
				// when both level and members are empty, and "[Dim].[Level].Members" when only the
				// members are empty. An explicit list becomes, for example, "{ [Product].[A],
				// [Product].[B] }".
				expression = "{ ";
				for (int i = 0; i < dimension.Members.Count; i++)
				{
					if (i > 0)
					{
						expression += ", ";
					}
					expression += this.GenerateMdxMemberName(dimension.DimensionName, dimension.Members[i]);
				}
				expression += " }";
			}

			return expression;


		}

		/// <summary>
		/// Generates the mdx for a dimension name.
		/// </summary>
		/// <param name="dimensionName">Name of the dimension.</param>
		/// <returns>Mdx for the dimension name.</returns>
		private string GenerateMdxDimensionName(string dimensionName)
		{
			return this.GenerateMdxMemberName(dimensionName);
		}



		/// <summary>
		/// Generates the mdx for a dimension / heirarchy / level name.
		/// </summary>
		/// <param name="dimensionName">Name of the dimension.</param>
		/// <param name="memberName">Name of the hierarchy or level.</param>
		private string GenerateMdxMemberName(string dimensionName, string memberName)
		{
			//check to see if the memberName is a full unique name (or function)
			if (memberName.StartsWith("[") || memberName.EndsWith("["))
			{
				// A name starting or ending with "[" is returned as given and the dimension name
				// is ignored, so names that are already qualified pass through.
				return memberName;
			}

			string expression = this.GenerateMdxDimensionName(dimensionName);

			// For example, dimension "Time" and level "Year" give "[Time].[Year]", and "[Time]"
			// gives the same result.
			expression = expression + ".[" + memberName + "]";

			return expression;
		}


		/// <summary>
		/// A member's unique name always wins and is returned verbatim. Otherwise the bracketed
		/// dimension is joined to the bracketed member name. Unlike the string overload, the member
		/// name is bracketed without any check, so "Bikes" under "Product" gives
		/// "[Product].[Bikes]".
		/// </summary>
		private string GenerateMdxMemberName(string dimensionName, DimensionMemberDescriptor memberDescriptor)
		{

			if (memberDescriptor.MemberUniqueName.Length != 0)
			{
				return memberDescriptor.MemberUniqueName;
			}

			return GenerateMdxDimensionName(dimensionName) + ".[" + memberDescriptor.MemberName + "]";
		}

		/// <summary>
		/// Method to return an axis name based on the index passed in.
		/// </summary>
		/// <param name="axisIndex">Integer index representing the axis.</param>
		/// <returns>String axis name for a specified axis index.</returns>
		private string GenerateMdxAxisName(int axisIndex)
		{
			// The first five positions have named axes. Index 5 and above produce the numbered
			// form, for example "Axis(5)".
			string[] axisNames = { "Columns", "Rows", "Pages", "Sections", "Chapters" };

			if (axisIndex < axisNames.Length)
			{
				return axisNames[axisIndex];
			}

			return string.Format("Axis({0})", axisIndex);
		}
	}
}
