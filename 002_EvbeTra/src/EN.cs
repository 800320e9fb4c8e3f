namespace EvbeTra
{
    /// <summary>
    /// Error numbers. Each value is the index of the error's text in Error.t, so the name and the
    /// value differ: the texts stand in three blocks and each block of names has its own offset.
    /// e100 to e279 are t[1] to t[180] (value = number - 99), e400 to e503 are t[181] to t[284]
    /// (number - 219), and e507 to e536 are t[285] to t[314] (number - 222). For example e155 is
    /// t[56] "Not enough actual parameters", e467 is t[248] "Octal value out of range" and e516
    /// is t[294]. e0 (t[0], empty) means no error. Only the names the code uses are declared.
    /// </summary>
    public enum EN
    {
        e0 = 0,    // no error

        e101 = 2,    // Wrong dot position
        e102 = 3,    // Unknown identifier or symbol
        e103 = 4,    // Operator not allowed here
        e104 = 5,    // Subscript not allowed here
        e110 = 11,    // Syntax error
        e111 = 12,    // Fraction line is too short
        e113 = 14,    // Value out of range
        e114 = 15,    // Square root of negative value not allowed
        e115 = 16,    // User break
        e118 = 19,    // Circular reference to variable
        e119 = 20,    // Open bracket expected
        e126 = 27,    // Missing integral limiter <a>
        e127 = 28,    // Missing integral limiter <b>
        e129 = 30,    // Close bracket error
        e131 = 32,    // Missing integral delta variable
        e132 = 33,    // Missing integral index variable
        e143 = 44,    // Hex out of range
        e144 = 45,    // Start of formula not well defined
        e145 = 46,    // Not enough space for result
        e147 = 48,    // Missing root line
        e148 = 49,    // Missing root line or open bracket
        e149 = 50,    // Identifier of extern function or variable expected
        e150 = 51,    // "," not applicable on this position
        e151 = 52,    // "(" not applicable on this position
        e152 = 53,    // ")" not applicable on this position
        e154 = 55,    // Too many actual parameters
        e155 = 56,    // Not enough actual parameters
        e157 = 58,    // Undeclared identifier found
        e159 = 60,    // Array out of range
        e160 = 61,    // ".." not applicable on this position
        e161 = 62,    // "," not applicable on this position
        e162 = 63,    // Symbol not applicable on this position
        e163 = 64,    // Field variable not applicable on this position
        e165 = 66,    // Reference to overloaded variable not applicable
        e166 = 67,    // "join" not applicable with this operators
        e168 = 69,    // "cusum" only applicable with one-dimensional fields
        e170 = 71,    // "diff" not applicable with multidimensional fields
        e171 = 72,    // "diff" only applicable with fields
        e172 = 73,    // "Median" only applicable with unidimensional fields
        e173 = 74,    // Standard deviation only applicable with unidimensional fields
        e174 = 75,    // Variance only applicable with unidimensional fields
        e175 = 76,    // "join" applicable for field only
        e176 = 77,    // "]" expected
        e177 = 78,    // Operation with incompatible arrays detected
        e179 = 80,    // Index out of range
        e180 = 81,    // Expression expected but "]" found
        e181 = 82,    // ","not applicable on this position
        e182 = 83,    // Quartile operations only applicable with unidimensional fields
        e183 = 84,    // "trans" applicable with two-dimensional fields only
        e184 = 85,    // ";"not applicable on this position
        e185 = 86,    // Missing right bracket
        e186 = 87,    // "aver" not applicable with multidimensional fields
        e187 = 88,    // "aver" only applicable with fields
        e188 = 89,    // "mulx" operands not applicable
        e189 = 90,    // "rnd" not applicable with multidimensional fields
        e190 = 91,    // Field variable not applicable with this operator
        e191 = 92,    // Field result not applicable on this position
        e195 = 96,    // Arguments not applicable
        e198 = 99,    // Right argument must be one-dimensional field
        e199 = 100,    // Module name without "." qualifier
        e200 = 101,    // the text that UseErrorTextPos and SetErrorText put in t[101]
        e201 = 102,    // mathematical expression in range definition not allowed
        e202 = 103,    // Missing right bracket "]"
        e203 = 104,    // Box reference to overloaded variable not applicable
        e212 = 113,    // "."not applicable on this position
        e215 = 116,    // can not join data field to text string
        e216 = 117,    // Variable not applicable with following qualifier
        e218 = 119,    // Invalid argument
        e219 = 120,    // Matrix is not invertible
        e221 = 122,    // Invalid string operation
        e229 = 130,    // Argument must be a data array
        e230 = 131,    // Data field operation with incompatible arguments
        e231 = 132,    // "scale" only applicable with fields
        e232 = 133,    // only applicable with lists or tables
        e233 = 134,    // Comparison conditions expected
        e234 = 135,    // Missing termination symbol
        e235 = 136,    // Invalid pipe number
        e236 = 137,    // Pipe server not running

        e423 = 204,    // Bit operation out of range
        e428 = 209,    // Missing implementation
        e432 = 213,    // ")" expected
        e461 = 242,    // "&" operand must be BOOLEAN
        e462 = 243,    // "|" operand must be BOOLEAN
        e465 = 246,    // "[" in field definition not allowed
        e467 = 248,    // Octal value out of range
        e468 = 249,    // Binary value out of range
        e472 = 253,    // Invalid forward reference
        e473 = 254,    // Invalid octal symbol
        e474 = 255,    // Invalid binary symbol
        e478 = 259,    // Increment value expected
        e490 = 271,    // Index statement only applicable for field variable
        e491 = 272,    // Undefined index value
        e493 = 274,    // Function call without function symbol
        e496 = 277,    // Can not convert a complex number to decimal
        e497 = 278,    // Can not convert a text string to a complex number

        e510 = 288,    // Missing unit
        e511 = 289,    // Operation with incomapatible units
        e513 = 291,    // Not applicable operation with units
        e514 = 292,    // Not applicable dimension for this unit
        e515 = 293,    // Unit not found
        e516 = 294     // Operation with not compatible unit dimensions.
    }
}
