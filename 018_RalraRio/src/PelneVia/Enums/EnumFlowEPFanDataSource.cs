namespace PelneVia.Enums
{
        public enum EnumFlowEPFanDataSource
        {
            /// <summary>
            /// Unknown is 0, so a default-initialised value reads as Unknown.
            /// </summary>
            Unknown                     =0,
            FactoryDefault              =1,
            Excalibur                   =2,
            UserEntered                  =3,
            Factory = FactoryDefault,
            ExcaliburDataSource = Excalibur,
            Selsato = Excalibur,
            User = UserEntered,
            /// <summary>
            /// Parameters from a custom flow equation, shown apart from user-entered ones.
            /// </summary>
            Custom = 4,
            FlowEPFanDataSourceFactoryDefault = FactoryDefault,
            /// <summary>
            /// The reports' name for parameters the user entered.
            /// </summary>
            FlowEPFanDataSourceCustom = UserEntered
        }
}
