/*
 * Describes the InfrastructureProject XML that XmlSerializer reads and writes, through two root
 * types that both map to that element in the infra namespace. TrnsportExportXMLData carries an
 * Overview, a unit system, a version and pay item groups. TrnsportImportXMLData adds a Location,
 * pay items and an xsi:schemaLocation attribute. Child elements marked Unqualified are written
 * with no namespace. Constructors set strings to empty so they are written out rather than dropped
 * as null.
 */
using System;

namespace GalviVio.XML_Data_Classes
{
    [System.Xml.Serialization.XmlRoot("InfrastructureProject", Namespace = "http://www.aecxml.org/schemas/infra/v33-20020509")]
    public class TrnsportExportXMLData
    {
        /// <summary>
        /// Unit and Version start empty so their elements are always written. Overview and Group
        /// stay null and are left out until assigned.
        /// </summary>
        public TrnsportExportXMLData()
        {
            Unit = "";
            Version = "";
        }

        [System.Xml.Serialization.XmlElement("ProjectOverview", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Overview Overview { get; set; }

        [System.Xml.Serialization.XmlElement("DefaultUnitSystem", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Unit { get; set; }

        [System.Xml.Serialization.XmlElement("SpecBookVersion", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Version { get; set; }

        /// <summary>
        /// With XmlElement on an array and no XmlArray, each Group is written as a repeated
        /// PayItemGroup sibling with no wrapper element. A null array writes nothing.
        /// </summary>
        [System.Xml.Serialization.XmlElement("PayItemGroup", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Group[] Group { get; set; }
    }

    public class Overview
    {
        public Overview()
        {
            Name = "";
            Number = "";
            Desc = "";
        }

        
        /// <summary>
        /// These three children are qualified in the COS namespace, while ProjectOverview writes
        /// the same names unqualified. XmlSerializer matches elements by namespace, so XML written
        /// through one class does not fill the other's properties when read back.
        /// </summary>
        [System.Xml.Serialization.XmlElement("ProjectName", Namespace = "http://www.aecxml.org/schemas/COS/v90b-20001002")]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElement("ProjectNumber", Namespace = "http://www.aecxml.org/schemas/COS/v90b-20001002")]
        public string Number { get; set; }

        [System.Xml.Serialization.XmlElement("Description", Namespace = "http://www.aecxml.org/schemas/COS/v90b-20001002")]
        public string Desc { get; set; }
    }

    [System.Xml.Serialization.XmlRoot("InfrastructureProject", Namespace = "http://www.aecxml.org/schemas/infra/v33-20020509")]
    public class TrnsportImportXMLData
    {
        public TrnsportImportXMLData()
        {
            DefaultUnitSystem = "";
            SpecBookVersion = "";
        }

        [System.Xml.Serialization.XmlElement("ProjectOverview", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ProjectOverview ProjectOverview { get; set; }

        [System.Xml.Serialization.XmlElement("DefaultUnitSystem", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DefaultUnitSystem { get; set; }

        [System.Xml.Serialization.XmlElement("SpecBookVersion", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SpecBookVersion { get; set; }

        [System.Xml.Serialization.XmlElement("Location", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Location Location { get; set; }

        [System.Xml.Serialization.XmlElement("PayItemGroup", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public PayItemGroup[] PayItemGroup { get; set; }

        [System.Xml.Serialization.XmlElement("PayItem", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public PayItem[] PayItem { get; set; }

        /// <summary>
        /// The serializer handles this public field like the properties. The initializer puts the
        /// schemaLocation pair on every new instance. On read, a schemaLocation attribute in the
        /// document replaces it, and if the attribute is absent the initializer value stays.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("schemaLocation", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
        public string XsiSchemaLocation = "http://www.aecxml.org/schemas/infra/v33-20020509 aecXML_infra_v33.xsd";
    }

    public class ProjectOverview
    {
        public ProjectOverview()
        {
            ProjectName = "";
            ProjectNumber = "";
            Description = "";
        }


        [System.Xml.Serialization.XmlElement("ProjectName", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProjectName { get; set; }

        [System.Xml.Serialization.XmlElement("ProjectNumber", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProjectNumber { get; set; }

        [System.Xml.Serialization.XmlElement("Description", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Description { get; set; }
    }

    public class Location
    {
        /// <summary>
        /// LocationId starts empty so the attribute is always written. The three coordinate
        /// elements stay null and are left out until set.
        /// </summary>
        public Location()
        {
            LocationId = "";
        }

        /// <summary>
        /// An XmlAttribute with no name takes the property name, so this is written as a LocationId
        /// attribute with no namespace prefix.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public string LocationId { get; set; }

        [System.Xml.Serialization.XmlElement("MinimumCoordinate", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MinimumCoordinate MinimumCoordinate { get; set; }

        [System.Xml.Serialization.XmlElement("CenterCoordinate", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public CenterCoordinate CenterCoordinate { get; set; }

        [System.Xml.Serialization.XmlElement("MaximumCoordinate", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MaximumCoordinate MaximumCoordinate { get; set; }


    }

    public class PayItemId
    {
        public PayItemId()
        {
            Id = "";
        }

        /// <summary>
        /// With no name given, the element is written as Id, with no namespace.
        /// </summary>
        [System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Id { get; set; }
    }

    public class UnitOfMeasure
    {
        public UnitOfMeasure()
        {
            Units = "";
        }

        /// <summary>
        /// Units is written as an attribute of the element that holds this object, not as a child
        /// element, and it is empty unless set.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public string Units { get; set; }
    }
}
