<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" />
  <xsl:template match="/zalmenex">
    <html>
      <head><title>Database <xsl:value-of select="@name" /></title></head>
      <body>
        <h1>Database <xsl:value-of select="@name" /></h1>
        <xsl:for-each select="tables/table | views/view">
          <h2><xsl:value-of select="local-name()" />: <xsl:value-of select="@schema" />.<xsl:value-of select="@name" /></h2>
          <table border="1">
            <tr><th>Column</th><th>Type</th></tr>
            <xsl:for-each select="columns/column">
              <tr><td><xsl:value-of select="@name" /></td><td><xsl:value-of select="@displayName" /></td></tr>
            </xsl:for-each>
          </table>
          <xsl:for-each select="foreign-keys/foreign-key">
            <p>Foreign key <xsl:value-of select="@name" /> references <xsl:value-of select="@foreignTableSchema" />.<xsl:value-of select="@foreignTableName" /> (on delete <xsl:value-of select="@deleteAction" />)</p>
          </xsl:for-each>
        </xsl:for-each>
        <xsl:for-each select="stored-procs/storedProcedure | user-defined-functions/function">
          <h2><xsl:value-of select="local-name()" />: <xsl:value-of select="@schema" />.<xsl:value-of select="@name" /></h2>
          <ul>
            <xsl:for-each select="parameters/parameter">
              <li><xsl:value-of select="@name" /><xsl:text> </xsl:text><xsl:value-of select="@displayName" /></li>
            </xsl:for-each>
          </ul>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
